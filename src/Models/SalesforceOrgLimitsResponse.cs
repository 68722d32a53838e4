using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Base.Models.Responses;

namespace CYVITIX.Guardian.Contract.Models
{
    [DataContract]
    public class SalesforceOrgLimitsResponse : GrpcResponse
    {
        [JsonIgnore]
        [DataMember(Order = 1)]
        public override GrpcError? Error { get; set; }

        [DataMember(Order = 2)]
        public string TenantCode { get; set; } = string.Empty;

        [DataMember(Order = 3)]
        public int DailyApiRequestsMax { get; set; }

        [DataMember(Order = 4)]
        public int DailyApiRequestsRemaining { get; set; }
    }
}
