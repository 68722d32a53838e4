using System.Runtime.Serialization;

namespace CYVITIX.Guardian.Contract.Models
{
    [DataContract]
    public class AccessTokenRequest
    {
        [DataMember(Order = 1)]
        public string State { get; set; } = string.Empty;

        [DataMember(Order = 2)]
        public string Code { get; set; } = string.Empty;
    }
}
