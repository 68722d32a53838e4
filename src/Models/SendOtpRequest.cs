using System.Runtime.Serialization;

namespace CYVITIX.Guardian.Contract.Models
{
    [DataContract]
    public class SendOtpRequest
    {
        [DataMember(Order = 1)]
        public string? PhoneNumber { get; set; }

        [DataMember(Order = 2)]
        public string? Email { get; set; }
    }
}
