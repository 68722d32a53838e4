using System.Runtime.Serialization;

namespace CYVITIX.Guardian.Contract.Models
{
    [DataContract]
    public class GetCrmAccessTokenForIntegrationRequest
    {
        [DataMember(Order = 1)]
        public string TenantCode { get; set; } = string.Empty;
    }
}
