/*
 * Forwards four POST calls to a discovered auth service: sending an OTP, verifying it, refreshing
 * a token and logging out. Each action asks discovery for the service. When discovery returns
 * null, the action answers with a ServiceNotAvaliableResponse, the type declared for status 503,
 * and never reaches the service. Otherwise it builds a call context from the injected request data
 * and the cancellation token, awaits the matching service method, and passes the result to
 * FormatResponse with the action's name. The actions share only the two injected fields, and none
 * depends on another having run first.
 */
using System.Threading;
using System.Threading.Tasks;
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
    /// The calls that obtain tokens need no authorization; only LogoutAsync asks for it.
    /// </summary>
    public class AuthController : ApiController
    {
        /// <summary>
        /// Resolved again in every action instead of once in the constructor, so each request works
        /// with whatever instance discovery returns at that moment, and a null result is handled
        /// per call.
        /// </summary>
        private readonly IDiscoverableService<IAuthService> _authServiceDiscovery;
        /// <summary>
        /// Handed to ConfigureCallContext in every action, together with that action's cancellation
        /// token.
        /// </summary>
        private readonly IRequestData _requestData;

        public AuthController(IDiscoverableService<IAuthService> authServiceDiscovery, IRequestData requestData, ILogger<AuthController> logger) : base(logger)
        {
            _authServiceDiscovery = authServiceDiscovery;
            _requestData = requestData;
        }

        [HttpPost("otp/send")]
        [ProducesResponseType(typeof(ObjectResponse<SendOtpResponse>), 200)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), 503)]
        [ProducesResponseType(typeof(ErrorResponse), 403)]
        public async Task<IActionResult> SendOtpAsync([FromBody] SendOtpRequest request, CancellationToken cancellationToken = default)
        {
            // The same cancellation token goes to discovery and, below, into the call context, so
            // one abort signal covers both the lookup and the service call.
            var service = await _authServiceDiscovery.GetServiceAsync(cancellationToken).ConfigureAwait(false);
            // Checked before the call context is built, so an unavailable service costs no context
            // setup. The service name in the response comes from nameof, so it follows any rename
            // of the interface.
            if (service == null)
            {
                return FormatResponse(new ServiceNotAvaliableResponse(nameof(IAuthService)), nameof(SendOtpAsync));
            }

            var callContext = ConfigureCallContext(_requestData, cancellationToken);
            var response = await service.SendOtpAsync(request, callContext).ConfigureAwait(false);

            return FormatResponse(response, nameof(SendOtpAsync));
        }

        [HttpPost("otp/verify")]
        [ProducesResponseType(typeof(ObjectResponse<VerifyOtpResponse>), 200)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), 503)]
        [ProducesResponseType(typeof(ErrorResponse), 403)]
        public async Task<IActionResult> VerifyOtpAsync([FromBody] VerifyOtpRequest request, CancellationToken cancellationToken = default)
        {
            var service = await _authServiceDiscovery.GetServiceAsync(cancellationToken).ConfigureAwait(false);
            if (service == null)
            {
                return FormatResponse(new ServiceNotAvaliableResponse(nameof(IAuthService)), nameof(VerifyOtpAsync));
            }

            var callContext = ConfigureCallContext(_requestData, cancellationToken);
            var response = await service.VerifyOtpAsync(request, callContext).ConfigureAwait(false);

            return FormatResponse(response, nameof(VerifyOtpAsync));
        }

        [HttpPost("token/refresh")]
        [ProducesResponseType(typeof(ObjectResponse<RefreshTokenResponse>), 200)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), 503)]
        [ProducesResponseType(typeof(ErrorResponse), 403)]
        public async Task<IActionResult> RefreshTokenAsync([FromBody] AuthRefreshTokenRequest request, CancellationToken cancellationToken = default)
        {
            var service = await _authServiceDiscovery.GetServiceAsync(cancellationToken).ConfigureAwait(false);
            if (service == null)
            {
                return FormatResponse(new ServiceNotAvaliableResponse(nameof(IAuthService)), nameof(RefreshTokenAsync));
            }

            var callContext = ConfigureCallContext(_requestData, cancellationToken);
            var response = await service.RefreshTokenAsync(request, callContext).ConfigureAwait(false);

            return FormatResponse(response, nameof(RefreshTokenAsync));
        }

        /// <summary>
        /// Only a signed-in caller can log out.
        /// </summary>
        [Authorize]
        [HttpPost("logout")]
        [ProducesResponseType(typeof(ObjectResponse<LogoutResponse>), 200)]
        [ProducesResponseType(typeof(ServiceNotAvaliableResponse), 503)]
        [ProducesResponseType(typeof(ErrorResponse), 403)]
        public async Task<IActionResult> LogoutAsync([FromBody] LogoutRequest request, CancellationToken cancellationToken = default)
        {
            // By the time this body runs, the [Authorize] check has already passed, so discovery
            // and the call context are reached only for a signed-in caller.
            var service = await _authServiceDiscovery.GetServiceAsync(cancellationToken).ConfigureAwait(false);
            if (service == null)
            {
                return FormatResponse(new ServiceNotAvaliableResponse(nameof(IAuthService)), nameof(LogoutAsync));
            }

            var callContext = ConfigureCallContext(_requestData, cancellationToken);
            var response = await service.LogoutAsync(request, callContext).ConfigureAwait(false);

            return FormatResponse(response, nameof(LogoutAsync));
        }
    }
}
