using System.Runtime.Serialization;
using CYVITIX.Guardian.Contract.Enums;

namespace CYVITIX.Guardian.Contract.Models
{
    [DataContract]
    public class LoginInitiateRequest
    {
        [DataMember(Order = 1)]
        public string ClientId { get; set; } = string.Empty;

        [DataMember(Order = 2)]
        public AuthenticationProviderType Provider { get; set; }

        [DataMember(Order = 3)]
        public string RedirectUri { get; set; } = string.Empty;
    }
}
