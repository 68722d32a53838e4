using System.Threading;
using Grpc.Core;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using ProtoBuf.Grpc;
using CYVITIX.Service.Base.Models.Responses;
using CYVITIX.Service.Base.Services.Context;

namespace CYVITIX.Service.Base.Controllers
{
    /// <summary>
    /// Base of the HTTP controllers that forward to a gRPC back end: routes under the controller's
    /// name, builds the gRPC call context and turns back-end responses into HTTP results.
    /// </summary>
    [ApiController]
    [Route("[controller]")]
    public abstract class ApiController : ControllerBase
    {
        private readonly ILogger _logger;

        protected ApiController(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Carries the cancellation token and the incoming Authorization header (as gRPC metadata)
        /// to the back-end call.
        /// </summary>
        protected CallContext ConfigureCallContext(IRequestData requestData, CancellationToken cancellationToken)
        {
            var headers = new Metadata();
            if (!string.IsNullOrEmpty(requestData.Authorization))
            {
                headers.Add("authorization", requestData.Authorization);
            }
            return new CallContext(new CallOptions(headers, cancellationToken: cancellationToken));
        }

        protected IActionResult FormatResponse(ErrorResponse error, string methodName)
        {
            _logger.LogWarning("{Method} failed with {StatusCode}: {Message}", methodName, error.StatusCode, error.Message);
            return StatusCode(error.StatusCode, error);
        }

        protected IActionResult FormatResponse<T>(T response, string methodName) where T : GrpcResponse
        {
            if (response.Error == null)
            {
                return Ok(new ObjectResponse<T>(response));
            }
            return FormatResponse(new ErrorResponse(response.Error.StatusCode, response.Error.Message), methodName);
        }

        protected IActionResult FormatListResponse<T>(GrpcListResponse<T> response, string methodName)
        {
            if (response.Error == null)
            {
                return Ok(new ListResponse<T>(response.Data));
            }
            return FormatResponse(new ErrorResponse(response.Error.StatusCode, response.Error.Message), methodName);
        }
    }
}
