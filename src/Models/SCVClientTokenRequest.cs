using System.Runtime.Serialization;

namespace CYVITIX.Guardian.Contract.Models
{
    [DataContract]
    public class SCVClientTokenRequest
    {
        [DataMember(Order = 1)]
        public string GrantType { get; set; } = string.Empty;

        [DataMember(Order = 2)]
        public string ClientId { get; set; } = string.Empty;

        [DataMember(Order = 3)]
        public string ClientSecret { get; set; } = string.Empty;
    }
}
