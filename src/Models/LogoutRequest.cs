using System.Runtime.Serialization;

namespace CYVITIX.Guardian.Contract.Models
{
    [DataContract]
    public class LogoutRequest
    {
        [DataMember(Order = 1)]
        public string RefreshToken { get; set; } = string.Empty;
    }
}
