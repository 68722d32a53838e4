/*
 * Names a user to delete within a tenant by two separate ids, with all strings defaulting to
 * empty.
 */
using System.Runtime.Serialization;

namespace CYVITIX.Guardian.Contract.Models
{
    [DataContract]
    public class DeleteSpaceGateUserRequest
    {
        [DataMember(Order = 1)]
        public string TenantCode { get; set; } = string.Empty;

        [DataMember(Order = 2)]
        public string UamUserId { get; set; } = string.Empty;

        [DataMember(Order = 3)]
        public string ZitadelUserId { get; set; } = string.Empty;

        /// <summary>
        /// Starts as true, so callers that leave it untouched get the persisting behavior.
        /// </summary>
        [DataMember(Order = 4, IsRequired = true)]
        public bool PersistToDatabase { get; set; } = true;
    }
}
