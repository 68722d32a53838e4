/*
 * Exposes three anonymous, version 2.0 POST endpoints that forward authentication-provider lookup,
 * login initiation and access-token claiming to a discovered guardian service. Each action
 * resolves the service through discovery and answers with a ServiceNotAvaliableResponse when
 * discovery returns null. Otherwise it builds a call context from the injected request data and
 * cancellation token, then awaits the matching service method. The provider lookup returns a list
 * and goes through FormatListResponse; the other two return single objects through FormatResponse.
 */
using System.Threading;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using CYVITIX.Guardian.Contract.Models;
using CYVITIX.Guardian.Contract.Services;
using CYVITIX.Service.Base.Controllers;
using CYVITIX.Service.Base.Models.Responses;
using CYVITIX.Service.Base.Services.Context;
using CYVITIX.Service.Base.Services.Discovery;

namespace CYVITIX.Guardian.Contract.Controllers
{
    /// <summary>
    /// Set on the class, so every action here skips authorization, unlike logout in the auth
    /// controller. The version attribute ties all three routes to API version 2.0.
    /// </summary>
    [AllowAnonymous]
    [ApiVersion("2.0")]
    public class ConnectController : ApiController
    {
        /// <summary>
        /// Looked up on each call rather than cached, so a null from discovery is handled per
        /// request.
        /// </summary>
        private readonly IDiscoverableService<IGuardianService> _guardianServiceDiscovery;
        private readonly IRequestData _requestData;

        public ConnectController(IDiscoverableService<IGuardianService> guardianServiceDiscovery, IRequestData requestData, ILogger<ConnectController> logger) : base(logger)
        {
            _guardianServiceDiscovery = guardianServiceDiscovery;
            _requestData = requestData;
        }

        [HttpPost("providers")]
        [ProducesResponseType(typeof(ListResponse<Enums.AuthenticationProviderType>), 200)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), 503)]
        [ProducesResponseType(typeof(ErrorResponse), 403)]
        public async Task<IActionResult> GetAuthenticationProviderV2Async([FromBody] AuthenticationProvidersRequest request, CancellationToken cancellationToken = default)
        {
            var guardianService = await _guardianServiceDiscovery.GetServiceAsync(cancellationToken).ConfigureAwait(false);
            // A missing service returns early, before any call context is built.
            if (guardianService == null)
            {
                return FormatResponse(new ServiceNotAvaliableResponse(nameof(IGuardianService)), nameof(GetAuthenticationProviderV2Async));
            }
            
            // The context carries the request data and the token together into the service call.
            var callContext = ConfigureCallContext(_requestData, cancellationToken);
            var response = await guardianService.GetAuthenticationProviderV2Async(request, callContext).ConfigureAwait(false);

            // This is the only action whose declared success shape is a ListResponse of provider
            // types, which is why it uses FormatListResponse instead of FormatResponse.
            return FormatListResponse(response, nameof(GetAuthenticationProviderV2Async));
        }

        [HttpPost("initiate")]
        [ProducesResponseType(typeof(ObjectResponse<LoginInitiateResponse>), 200)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), 503)]
        [ProducesResponseType(typeof(ErrorResponse), 403)]
        public async Task<IActionResult> LoginInitiateV2Async([FromBody] LoginInitiateRequest request, CancellationToken cancellationToken = default)
        {
            var guardianService = await _guardianServiceDiscovery.GetServiceAsync(cancellationToken).ConfigureAwait(false);
            if (guardianService == null)
            {
                return FormatResponse(new ServiceNotAvaliableResponse(nameof(IGuardianService)), nameof(LoginInitiateV2Async));
            }

            var callContext = ConfigureCallContext(_requestData, cancellationToken);
            // Same pattern as the provider lookup, but the single LoginInitiateResponse goes
            // through FormatResponse.
            var response = await guardianService.LoginInitiateV2Async(request, callContext).ConfigureAwait(false);

            return FormatResponse(response, nameof(LoginInitiateV2Async));
        }

        [HttpPost("claim")]
        [ProducesResponseType(typeof(ObjectResponse<AccessTokenResponse>), 200)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), 503)]
        [ProducesResponseType(typeof(ErrorResponse), 403)]
        public async Task<IActionResult> ClaimAccessTokenV2Async([FromBody] AccessTokenRequest request, CancellationToken cancellationToken = default)
        {
            var guardianService = await _guardianServiceDiscovery.GetServiceAsync(cancellationToken).ConfigureAwait(false);
            if (guardianService == null)
            {
                return FormatResponse(new ServiceNotAvaliableResponse(nameof(IGuardianService)), nameof(ClaimAccessTokenV2Async));
            }

            var callContext = ConfigureCallContext(_requestData, cancellationToken);
            var response = await guardianService.ClaimAccessTokenV2Async(request, callContext).ConfigureAwait(false);

            return FormatResponse(response, nameof(ClaimAccessTokenV2Async));
        }
    }
}
