using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Base.Models.Responses;

namespace CYVITIX.Guardian.Contract.Models
{
    [DataContract]
    public class UpsertSpaceGateTenantResponse : GrpcResponse
    {
        [JsonIgnore]
        [DataMember(Order = 1)]
        public override GrpcError? Error { get; set; }

        [DataMember(Order = 2)]
        public string TenantCode { get; set; } = string.Empty;

        [DataMember(Order = 3)]
        public string Operation { get; set; } = string.Empty;

        [DataMember(Order = 4)]
        public string SyncStatus { get; set; } = string.Empty;
    }
}
