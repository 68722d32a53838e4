/*
 * Reports the outcome of a user deletion on top of the gRPC response base, echoing the tenant and
 * both user ids and adding operation and sync status strings.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Base.Models.Responses;

namespace CYVITIX.Guardian.Contract.Models
{
    [DataContract]
    public class DeleteSpaceGateUserResponse : GrpcResponse
    {
        /// <summary>
        /// Overridden to hold position 1 in the data contract while [JsonIgnore] keeps it out of
        /// JSON output, so JSON bodies carry only the data fields.
        /// </summary>
        [JsonIgnore]
        [DataMember(Order = 1)]
        public override GrpcError Error { get; set; }

        [DataMember(Order = 2)]
        public string TenantCode { get; set; } = string.Empty;

        [DataMember(Order = 3)]
        public string UamUserId { get; set; } = string.Empty;

        [DataMember(Order = 4)]
        public string ZitadelUserId { get; set; } = string.Empty;

        [DataMember(Order = 5)]
        public string Operation { get; set; } = string.Empty;

        [DataMember(Order = 6)]
        public string SyncStatus { get; set; } = string.Empty;
    }
}
