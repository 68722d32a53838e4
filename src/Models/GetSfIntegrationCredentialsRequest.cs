using System.Runtime.Serialization;

namespace CYVITIX.Guardian.Contract.Models
{
    [DataContract]
    public class GetSfIntegrationCredentialsRequest
    {
        [DataMember(Order = 1)]
        public string TenantCode { get; set; } = string.Empty;
    }
}
