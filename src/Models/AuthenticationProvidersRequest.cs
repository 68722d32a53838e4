using System.Runtime.Serialization;

namespace CYVITIX.Guardian.Contract.Models
{
    [DataContract]
    public class AuthenticationProvidersRequest
    {
        [DataMember(Order = 1)]
        public string ClientId { get; set; } = string.Empty;
    }
}
