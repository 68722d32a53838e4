using System.Runtime.Serialization;

namespace CYVITIX.Guardian.Contract.Models
{
    [DataContract]
    public class CrmTokenUpdateRequest
    {
        [DataMember(Order = 1)]
        public string TenantCode { get; set; } = string.Empty;

        [DataMember(Order = 2)]
        public string AccessToken { get; set; } = string.Empty;

        [DataMember(Order = 3)]
        public string RefreshToken { get; set; } = string.Empty;

        [DataMember(Order = 4)]
        public string InstanceUrl { get; set; } = string.Empty;
    }
}
