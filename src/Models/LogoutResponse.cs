using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Base.Models.Responses;

namespace CYVITIX.Guardian.Contract.Models
{
    [DataContract]
    public class LogoutResponse : GrpcResponse
    {
        [JsonIgnore]
        [DataMember(Order = 1)]
        public override GrpcError? Error { get; set; }

        [DataMember(Order = 2)]
        public bool Success { get; set; }
    }
}
