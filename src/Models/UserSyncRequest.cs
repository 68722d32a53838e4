/*
 * Carries a batch of users to sync, each given by an SfUserId and an email. The list starts empty
 * rather than null, so an untouched request sends zero users.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CYVITIX.Guardian.Contract.Models
{
    [DataContract]
    public class UserSyncRequest
    {
        [DataMember(Order = 1)]
        public List<UserSyncItem> Users { get; set; } = new List<UserSyncItem>();
    }

    [DataContract]
    public class UserSyncItem
    {
        [DataMember(Order = 1)]
        public string SfUserId { get; set; } = string.Empty;

        [DataMember(Order = 2)]
        public string Email { get; set; } = string.Empty;
    }
}
