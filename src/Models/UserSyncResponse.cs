/*
 * Returns sync results as two lists: Data pairs each SfUserId with a VendorUserId, and Errors
 * holds the id, email and reason for each entry reported there.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Base.Models.Responses;

namespace CYVITIX.Guardian.Contract.Models
{
    [DataContract]
    public class UserSyncResponse : GrpcResponse
    {
        /// <summary>
        /// Kept at position 1 of the data contract but hidden from JSON, so JSON output shows only
        /// Data and Errors.
        /// </summary>
        [JsonIgnore]
        [DataMember(Order = 1)]
        public override GrpcError Error { get; set; }

        [DataMember(Order = 2)]
        public List<UserSyncMapping> Data { get; set; } = new List<UserSyncMapping>();

        /// <summary>
        /// Per-user problems go here, separate from the single Error above. Both lists start empty,
        /// so a response with no entries serializes empty lists, not nulls.
        /// </summary>
        [DataMember(Order = 3)]
        public List<UserSyncError> Errors { get; set; } = new List<UserSyncError>();
    }

    [DataContract]
    public class UserSyncMapping
    {
        [DataMember(Order = 1)]
        public string SfUserId { get; set; } = string.Empty;

        [DataMember(Order = 2)]
        public string VendorUserId { get; set; } = string.Empty;
    }

    [DataContract]
    public class UserSyncError
    {
        [DataMember(Order = 1)]
        public string SfUserId { get; set; } = string.Empty;

        [DataMember(Order = 2)]
        public string Email { get; set; } = string.Empty;

        [DataMember(Order = 3)]
        public string Reason { get; set; } = string.Empty;
    }
}
