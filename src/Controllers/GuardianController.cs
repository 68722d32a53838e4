/*
 * Exposes the Guardian sign-in and token operations as HTTP endpoints under /connect, and each one
 * forwards its input to a remote IGuardianService found through service discovery. Every action
 * follows the same sequence: resolve a service client, answer with a ServiceNotAvaliableResponse
 * if none is found, configure a call context from the per-request data and the cancellation token,
 * then call the matching service method. The JSON-body actions pass the bound request object
 * through untouched and hand every result to FormatResponse or FormatListResponse. The form and
 * query actions build the request model from named fields, replace missing optional values with
 * empty strings, and return the service result through Ok unless it carries an Error. The
 * class-level AllowAnonymous attribute applies to every action here.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using System.Threading;
using System.Threading.Tasks;
using CYVITIX.Guardian.Contract.Enums;
using CYVITIX.Guardian.Contract.Models;
using CYVITIX.Guardian.Contract.Services;
using CYVITIX.Service.Base.Controllers;
using CYVITIX.Service.Base.Extensions;
using CYVITIX.Service.Base.Models.Responses;
using CYVITIX.Service.Base.Services.Context;
using CYVITIX.Service.Base.Services.Discovery;

namespace CYVITIX.Guardian.Contract.Controllers
{
    /// <summary>
    /// Guardian Controller
    /// </summary>
    [AllowAnonymous]
    [NoDefaultHeaders]
    public class GuardianController : ApiController
    {
        /// <summary>
        /// Asked afresh by every action rather than cached in this controller; a null client from
        /// it is treated as the Guardian service being unavailable.
        /// </summary>
        private readonly IDiscoverableService<IGuardianService> _guardianServiceDiscovery;
        /// <summary>
        /// Per-request data passed to ConfigureCallContext in every action, so the context of each
        /// outgoing service call is configured with it.
        /// </summary>
        private readonly IRequestData _requestData;

        /// <summary>
        /// Initializes a new instance of the <see cref="GuardianController"/> class.
        /// </summary>
        /// <param name="guardianServiceDiscovery">The guardian service discovery.</param>
        /// <param name="requestData">Request data.</param>
        /// <param name="logger">The logger.</param>
        public GuardianController(IDiscoverableService<IGuardianService> guardianServiceDiscovery, IRequestData requestData,ILogger<GuardianController> logger)
            : base(logger)
        {
            _guardianServiceDiscovery = guardianServiceDiscovery;
            _requestData = requestData;
        }

        /// <summary>
        /// Returns a list of authentication providers configured for a connection or client.
        /// </summary>
        /// <param name="request">The request for the authentication providers.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>A list of <see cref="AuthenticationProviderType"/> values.</returns>
        [HttpPost("/connect/providers")]
        [ProducesResponseType(typeof(ListResponse<AuthenticationProviderType>), 200)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), 503)]
        [ProducesResponseType(typeof(ErrorResponse), 403)]
        public async Task<IActionResult> GetAuthenticationProviderAsync([FromBody] AuthenticationProvidersRequest request, CancellationToken cancellationToken = default)
        {
            // Discovery runs first so that, when no Guardian instance is available, the action
            // returns before any call context is configured.
            var serviceClient = await _guardianServiceDiscovery.GetServiceAsync(cancellationToken).ConfigureAwait(false);
            if (serviceClient == null)
            {
                // This is the case described by the 503 ProducesResponseType entry; the action's
                // name is passed to FormatResponse alongside the response.
                return FormatResponse(new ServiceNotAvaliableResponse("IGuardianService"), nameof(GetAuthenticationProviderAsync));
            }
            // The context is configured only once a client exists, and it is given this request's
            // cancellation token for the remote call.
            var context = ConfigureCallContext(_requestData, cancellationToken);

            var result = await serviceClient.GetAuthenticationProviderAsync(request, context).ConfigureAwait(false);
            // Provider lists go through FormatListResponse instead of FormatResponse, matching the
            // ListResponse<AuthenticationProviderType> declared for 200.
            return FormatListResponse(result, nameof(GetAuthenticationProviderAsync));
        }

        /// <summary>
        /// Initiates the login process for a user.
        /// </summary>
        /// <param name="request">The request to initiate the login.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        [HttpPost("/connect/initiate")]
        [ProducesResponseType(typeof(ObjectResponse<LoginInitiateResponse>), 200)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), 503)]
        [ProducesResponseType(typeof(ErrorResponse), 403)]
        public async Task<IActionResult> LoginAsync([FromBody] LoginInitiateRequest request, CancellationToken cancellationToken = default)
        {
            var serviceClient = await _guardianServiceDiscovery.GetServiceAsync(cancellationToken).ConfigureAwait(false);
            if (serviceClient == null)
            {
                return FormatResponse(new ServiceNotAvaliableResponse("IGuardianService"), nameof(LoginAsync));
            }
            var context = ConfigureCallContext(_requestData, cancellationToken);

            // The body bound from JSON is forwarded as-is; no field is checked or defaulted in
            // this action.
            var result = await serviceClient.LoginInitiateAsync(request, context).ConfigureAwait(false);
            return FormatResponse(result, nameof(LoginAsync));
        }

        /// <summary>
        /// Claims the access token.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        [HttpPost("/connect/claim")]
        [ProducesResponseType(typeof(ObjectResponse<LoginInitiateResponse>), 200)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), 503)]
        [ProducesResponseType(typeof(ErrorResponse), 403)]
        public async Task<IActionResult> ClaimAccessTokenAsync([FromBody] AccessTokenRequest request, CancellationToken cancellationToken = default)
        {
            var serviceClient = await _guardianServiceDiscovery.GetServiceAsync(cancellationToken).ConfigureAwait(false);
            if (serviceClient == null)
            {
                return FormatResponse(new ServiceNotAvaliableResponse("IGuardianService"), nameof(ClaimAccessTokenAsync));
            }
            var context = ConfigureCallContext(_requestData, cancellationToken);

            // Same forwarding pattern as login: the AccessTokenRequest body goes straight to
            // ClaimAccessTokenAsync, and its result goes straight to FormatResponse.
            var result = await serviceClient.ClaimAccessTokenAsync(request, context).ConfigureAwait(false);
            return FormatResponse(result, nameof(ClaimAccessTokenAsync));
        }

        /// <summary>
        /// Refreshes the token.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        [HttpPost("/connect/refresh")]
        [ProducesResponseType(typeof(ObjectResponse<RefreshTokenResponse>), 200)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), 503)]
        [ProducesResponseType(typeof(ErrorResponse), 403)]
        public async Task<IActionResult> RefreshTokenAsync([FromBody] RefreshTokenRequest request, CancellationToken cancellationToken = default)
        {
            var serviceClient = await _guardianServiceDiscovery.GetServiceAsync(cancellationToken).ConfigureAwait(false);
            if (serviceClient == null)
            {
                return FormatResponse(new ServiceNotAvaliableResponse("IGuardianService"), nameof(RefreshTokenAsync));
            }
            var context = ConfigureCallContext(_requestData, cancellationToken);

            // The RefreshTokenRequest body of this endpoint is passed unchanged to the Guardian
            // service's RefreshTokenAsync.
            var result = await serviceClient.RefreshTokenAsync(request, context).ConfigureAwait(false);
            return FormatResponse(result, nameof(RefreshTokenAsync));
        }

        /// <summary>
        /// Gets the client token from the grant type, client ID, client secret and scope supplied.
        /// </summary>
        /// <param name="grantType">Type of the grant.</param>
        /// <param name="clientId">The client identifier.</param>
        /// <param name="clientSecret">The client secret.</param>
        /// <param name="scope">The scope.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        [HttpPost("/connect/token")]
        [ProducesResponseType(typeof(ClientTokenResponse), 200)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), 503)]
        public async Task<IActionResult> GetClientTokenAsync([FromForm(Name = "grant_type")] string grantType, [FromForm(Name = "client_id")] string clientId, [FromForm(Name = "client_secret")] string clientSecret, [FromForm(Name = "scope")] string scope, CancellationToken cancellationToken = default)
        {
            // Unlike the JSON actions, this endpoint binds snake_case form fields (grant_type,
            // client_id, client_secret, scope), so callers send a form-encoded post instead of a
            // JSON body.
            var serviceClient = await _guardianServiceDiscovery.GetServiceAsync(cancellationToken).ConfigureAwait(false);
            if (serviceClient == null)
            {
                return FormatResponse(new ServiceNotAvaliableResponse("IGuardianService"), nameof(GetClientTokenAsync));
            }
            var context = ConfigureCallContext(_requestData, cancellationToken);
            
            // Only scope is defaulted. A post without scope sends Scope as an empty string, while
            // a missing grant_type, client_id or client_secret reaches the service as null.
            var request = new ClientTokenRequest
            {
                GrantType = grantType,
                ClientId = clientId,
                ClientSecret = clientSecret,
                Scope = scope ?? string.Empty
            };

            var result = await serviceClient.GetClientTokenAsync(request, context).ConfigureAwait(false);
            // A non-null Error decides the branch; the error result is handed to FormatResponse,
            // which shapes the error reply instead of this action.
            if (result.Error != null)
            {
                return FormatResponse(result, nameof(GetClientTokenAsync));
            }
            // On success the service response object itself becomes the 200 body, matching the
            // unwrapped ClientTokenResponse declared above instead of an ObjectResponse wrapper.
            return Ok(result);
        }

        /// <summary>
        /// Gets the open CTI client token from the client credentials and organization data supplied.
        /// </summary>
        /// <param name="grantType">Type of the grant.</param>
        /// <param name="clientId">The client identifier.</param>
        /// <param name="clientSecret">The client secret.</param>
        /// <param name="scope">The scope.</param>
        /// <param name="orgId">The organization identifier.</param>
        /// <param name="email">The email.</param>
        /// <param name="instanceUrl">The instance URL.</param>
        /// <param name="remoteId">The remote identifier.</param>
        /// <param name="packageVersion">The package version.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        [HttpPost("/connect/openctitoken")]
        [ProducesResponseType(typeof(OpenCTIClientTokenResponse), 200)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), 503)]
        public async Task<IActionResult> GetOpenCTIClientTokenAsync([FromForm(Name = "grant_type")] string grantType, [FromForm(Name = "client_id")] string clientId, [FromForm(Name = "client_secret")] string clientSecret, [FromForm(Name = "scope")] string scope, [FromForm(Name = "org_id")] string orgId, [FromForm(Name = "email")] string email, [FromForm(Name = "instance_url")] string instanceUrl, [FromForm(Name = "remote_id")] string remoteId, [FromForm(Name = "package_version")] string packageVersion, CancellationToken cancellationToken = default)
        {
            var serviceClient = await _guardianServiceDiscovery.GetServiceAsync(cancellationToken).ConfigureAwait(false);
            if (serviceClient == null)
            {
                return FormatResponse(new ServiceNotAvaliableResponse("IGuardianService"), nameof(GetOpenCTIClientTokenAsync));
            }
            var context = ConfigureCallContext(_requestData, cancellationToken);
            
            // Every field except grant_type, client_id and client_secret is coalesced. For
            // example, a post carrying only those three plus org_id yields Scope, Email,
            // InstanceUrl, RemoteId and PackageVersion all set to empty strings.
            var request = new OpenCTIClientTokenRequest
            {
                GrantType = grantType,
                ClientId = clientId,
                ClientSecret = clientSecret,
                Scope = scope ?? string.Empty,
                OrganizationId = orgId ?? string.Empty,
                Email = email ?? string.Empty,
                InstanceUrl = instanceUrl ?? string.Empty,
                RemoteId = remoteId ?? string.Empty,
                PackageVersion = packageVersion ?? string.Empty
            };

            var result = await serviceClient.GetOpenCTIClientTokenAsync(request, context).ConfigureAwait(false);
            // Errors take the FormatResponse path; success returns the OpenCTIClientTokenResponse
            // directly through Ok, as in GetClientTokenAsync.
            if (result.Error != null)
            {
                return FormatResponse(result, nameof(GetOpenCTIClientTokenAsync));
            }
            return Ok(result);
        }

        /// <summary>
        /// Retrieves the Salesforce org limits for the given tenant code from the Guardian service.
        /// </summary>
        /// <param name="tenantCode">The tenant code.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        [HttpGet("/connect/salesforce/limits")]
        [ProducesResponseType(typeof(SalesforceOrgLimitsResponse), 200)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), 503)]
        [ProducesResponseType(typeof(ErrorResponse), 403)]
        public async Task<IActionResult> GetSalesforceOrgLimitsAsync([FromQuery(Name = "tenant_code")] string tenantCode, CancellationToken cancellationToken = default)
        {
            // This is the one GET action in the controller, and its only input is the tenant_code
            // query parameter.
            var serviceClient = await _guardianServiceDiscovery.GetServiceAsync(cancellationToken).ConfigureAwait(false);
            if (serviceClient == null)
            {
                return FormatResponse(new ServiceNotAvaliableResponse("IGuardianService"), nameof(GetSalesforceOrgLimitsAsync));
            }
            var context = ConfigureCallContext(_requestData, cancellationToken);
            
            // A missing tenant_code query parameter becomes an empty TenantCode rather than null.
            var request = new SalesforceOrgLimitsRequest
            {
                TenantCode = tenantCode ?? string.Empty
            };

            var result = await serviceClient.GetSalesforceOrgLimitsAsync(request, context).ConfigureAwait(false);
            if (result.Error != null)
            {
                return FormatResponse(result, nameof(GetSalesforceOrgLimitsAsync));
            }
            // Successful limits are returned unwrapped through Ok, matching the
            // SalesforceOrgLimitsResponse declared for 200.
            return Ok(result);
        }
    }
}
