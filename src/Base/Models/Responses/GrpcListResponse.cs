using System.Collections.Generic;

namespace CYVITIX.Service.Base.Models.Responses
{
    public abstract class GrpcListResponse<T> : GrpcResponse
    {
        public abstract List<T> Data { get; set; }
    }
}
