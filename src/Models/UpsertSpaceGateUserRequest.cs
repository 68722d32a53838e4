using System.Runtime.Serialization;

namespace CYVITIX.Guardian.Contract.Models
{
    [DataContract]
    public class UpsertSpaceGateUserRequest
    {
        [DataMember(Order = 1)]
        public string TenantCode { get; set; } = string.Empty;

        [DataMember(Order = 2)]
        public string UamUserId { get; set; } = string.Empty;

        [DataMember(Order = 3)]
        public string Email { get; set; } = string.Empty;

        [DataMember(Order = 4, IsRequired = true)]
        public bool PersistToDatabase { get; set; } = true;
    }
}
