/*
 * Exposes Salesforce-related token, credential and user-sync endpoints under /connect, and each
 * one forwards to the same discovered IGuardianService as the Guardian endpoints. Each action
 * resolves a service client, returns a ServiceNotAvaliableResponse when none is found, configures
 * a call context from the request data and cancellation token, and calls one service method.
 * Results carrying an Error go through FormatResponse, and successful results are returned as-is
 * through Ok. Authorization is set per action: the two token endpoints allow anonymous access,
 * while the credentials and user-sync endpoints require the SpaceGate authentication scheme.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;
using CYVITIX.Guardian.Contract.Models;
using CYVITIX.Guardian.Contract.Services;
using CYVITIX.Service.Base.Controllers;
using CYVITIX.Service.Base.Models.Responses;
using CYVITIX.Service.Base.Services.Context;
using CYVITIX.Service.Base.Services.Discovery;

namespace CYVITIX.Guardian.Contract.Controllers
{
    /// <summary>
    /// Salesforce Client Controller
    /// </summary>
    public class SalesforceClientController : ApiController
    {
        /// <summary>
        /// Asked on every call; a null client means the Guardian service is unavailable and ends
        /// the action early.
        /// </summary>
        private readonly IDiscoverableService<IGuardianService> _guardianServiceDiscovery;
        /// <summary>
        /// Per-request data used to configure the context of each outgoing service call.
        /// </summary>
        private readonly IRequestData _requestData;

        /// <summary>
        /// Initializes a new instance of the <see cref="SalesforceClientController"/> class.
        /// </summary>
        /// <param name="guardianServiceDiscovery">The guardian service discovery.</param>
        /// <param name="requestData">Request data.</param>
        /// <param name="logger">The logger.</param>
        public SalesforceClientController(IDiscoverableService<IGuardianService> guardianServiceDiscovery, IRequestData requestData, ILogger<SalesforceClientController> logger)
            : base(logger)
        {
            _guardianServiceDiscovery = guardianServiceDiscovery;
            _requestData = requestData;
        }

        /// <summary>
        /// Gets the SF client token from the client credentials and organization data supplied.
        /// </summary>
        /// <returns>OpenCTIClientTokenResponse</returns>
        [HttpPost("/connect/sfclienttoken")]
        [ProducesResponseType(typeof(OpenCTIClientTokenResponse), 200)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), 503)]
        [AllowAnonymous]
        public async Task<IActionResult> GetSFClientTokenAsync(
            [FromForm(Name = "grant_type")] string grantType,
            [FromForm(Name = "client_id")] string clientId,
            [FromForm(Name = "client_secret")] string clientSecret,
            [FromForm(Name = "scope")] string scope,
            [FromForm(Name = "org_id")] string orgId,
            [FromForm(Name = "email")] string? email,
            [FromForm(Name = "instance_url")] string? instanceUrl,
            [FromForm(Name = "remote_id")] string? remoteId,
            [FromForm(Name = "package_version")] string? packageVersion,
            CancellationToken cancellationToken = default)
        {
            // Discovery comes first, so an unavailable service is answered before any request
            // model is built.
            var serviceClient = await _guardianServiceDiscovery.GetServiceAsync(cancellationToken).ConfigureAwait(false);
            
            if (serviceClient == null)
            {
                return FormatResponse(new ServiceNotAvaliableResponse("IGuardianService"), nameof(GetSFClientTokenAsync));
            }
            
            var context = ConfigureCallContext(_requestData, cancellationToken);

            // Reuses OpenCTIClientTokenRequest, the model of the OpenCTI token endpoint, but sends
            // it to GetSFClientTokenAsync. org_id is coalesced like the nullable fields, so only
            // grant_type, client_id and client_secret can reach the service as null.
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

            var result = await serviceClient.GetSFClientTokenAsync(request, context).ConfigureAwait(false);
            // Only a non-null Error goes through FormatResponse; otherwise the service response
            // itself is the 200 body.
            if (result.Error != null)
            {
                return FormatResponse(result, nameof(GetSFClientTokenAsync));
            }
            return Ok(result);
        }

        /// <summary>
        /// Gets the tenant token with the client credentials supplied.
        /// </summary>
        /// <param name="grantType">The grant type.</param>
        /// <param name="clientId">The client ID.</param>
        /// <param name="clientSecret">The client secret.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>OpenCTIClientTokenResponse</returns>
        [HttpPost("/connect/tenant-token")]
        [ProducesResponseType(typeof(OpenCTIClientTokenResponse), 200)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), 503)]
        [AllowAnonymous]
        public async Task<IActionResult> GetTenantTokenAsync(
            [FromForm(Name = "grant_type")] string grantType,
            [FromForm(Name = "client_id")] string clientId,
            [FromForm(Name = "client_secret")] string clientSecret,
            CancellationToken cancellationToken = default)
        {
            var serviceClient = await _guardianServiceDiscovery.GetServiceAsync(cancellationToken).ConfigureAwait(false);

            if (serviceClient == null)
            {
                return FormatResponse(new ServiceNotAvaliableResponse("IGuardianService"), nameof(GetTenantTokenAsync));
            }

            var context = ConfigureCallContext(_requestData, cancellationToken);

            // Only the three client credential fields are sent, and none is defaulted, so a
            // missing field reaches the service as null.
            var request = new SCVClientTokenRequest
            {
                GrantType = grantType,
                ClientId = clientId,
                ClientSecret = clientSecret
            };

            // The route is tenant-token, yet the call is GetSCVClientTokenAsync; its result is
            // returned the same way as the SF client token.
            var result = await serviceClient.GetSCVClientTokenAsync(request, context).ConfigureAwait(false);
            if (result.Error != null)
            {
                return FormatResponse(result, nameof(GetTenantTokenAsync));
            }
            return Ok(result);
        }

        /// <summary>
        /// Gets Salesforce integration credentials for a tenant.
        /// </summary>
        [HttpGet("/connect/sf-integration-credentials")]
        [Authorize(AuthenticationSchemes = "SpaceGate")]
        [ProducesResponseType(typeof(GetSfIntegrationCredentialsResponse), 200)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), 503)]
        public async Task<IActionResult> GetSfIntegrationCredentialsAsync(
            [FromQuery(Name = "tenant_code")] string tenantCode,
            CancellationToken cancellationToken = default)
        {
            // The Authorize attribute requires the SpaceGate scheme, and ASP.NET Core enforces it
            // before this body runs.
            var serviceClient = await _guardianServiceDiscovery.GetServiceAsync(cancellationToken).ConfigureAwait(false);
            if (serviceClient == null)
            {
                return FormatResponse(new ServiceNotAvaliableResponse("IGuardianService"), nameof(GetSfIntegrationCredentialsAsync));
            }
            var context = ConfigureCallContext(_requestData, cancellationToken);
            // A missing tenant_code becomes an empty TenantCode, as in the Salesforce limits
            // endpoint.
            var request = new GetSfIntegrationCredentialsRequest
            {
                TenantCode = tenantCode ?? string.Empty
            };
            var result = await serviceClient.GetSfIntegrationCredentialsAsync(request, context).ConfigureAwait(false);
            if (result.Error != null)
            {
                return FormatResponse(result, nameof(GetSfIntegrationCredentialsAsync));
            }
            return Ok(result);
        }

        /// <summary>
        /// User sync for Salesforce.
        /// </summary>
        [HttpPost("/connect/usersync")]
        [Authorize(AuthenticationSchemes = "SpaceGate")]
        [ProducesResponseType(typeof(UserSyncResponse), 200)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), 503)]
        public async Task<IActionResult> UserSyncAsync([FromBody] UserSyncRequest request, CancellationToken cancellationToken = default)
        {
            var serviceClient = await _guardianServiceDiscovery.GetServiceAsync(cancellationToken).ConfigureAwait(false);
            if (serviceClient == null)
            {
                return FormatResponse(new ServiceNotAvaliableResponse("IGuardianService"), nameof(UserSyncAsync));
            }
            var context = ConfigureCallContext(_requestData, cancellationToken);
            // The JSON UserSyncRequest body is forwarded unchanged, with no defaults applied here.
            var result = await serviceClient.UserSyncAsync(request, context).ConfigureAwait(false);
            if (result.Error != null)
            {
                return FormatResponse(result, nameof(UserSyncAsync));
            }
            // Success returns the UserSyncResponse directly instead of through FormatResponse.
            return Ok(result);
        }
    }
}
