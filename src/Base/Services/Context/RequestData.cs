using Microsoft.AspNetCore.Http;

namespace CYVITIX.Service.Base.Services.Context
{
    public class RequestData : IRequestData
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        public RequestData(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        public string? Authorization => _httpContextAccessor.HttpContext?.Request.Headers.Authorization;
    }
}
