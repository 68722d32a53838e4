using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Base.Models.Responses;

namespace CYVITIX.Guardian.Contract.Models
{
    [DataContract]
    public class GetSfIntegrationCredentialsResponse : GrpcResponse
    {
        [JsonIgnore]
        [DataMember(Order = 1)]
        public override GrpcError? Error { get; set; }

        [DataMember(Order = 2)]
        public string TenantCode { get; set; } = string.Empty;

        [DataMember(Order = 3)]
        public string InstanceUrl { get; set; } = string.Empty;

        [DataMember(Order = 4)]
        public string ClientId { get; set; } = string.Empty;

        [DataMember(Order = 5)]
        public string ClientSecret { get; set; } = string.Empty;
    }
}
