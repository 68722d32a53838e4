using System.Runtime.Serialization;

namespace CYVITIX.Guardian.Contract.Models
{
    [DataContract]
    public class OpenCTIClientTokenRequest
    {
        [DataMember(Order = 1)]
        public string GrantType { get; set; } = string.Empty;

        [DataMember(Order = 2)]
        public string ClientId { get; set; } = string.Empty;

        [DataMember(Order = 3)]
        public string ClientSecret { get; set; } = string.Empty;

        [DataMember(Order = 4)]
        public string Scope { get; set; } = string.Empty;

        [DataMember(Order = 5)]
        public string OrganizationId { get; set; } = string.Empty;

        [DataMember(Order = 6)]
        public string Email { get; set; } = string.Empty;

        [DataMember(Order = 7)]
        public string InstanceUrl { get; set; } = string.Empty;

        [DataMember(Order = 8)]
        public string RemoteId { get; set; } = string.Empty;

        [DataMember(Order = 9)]
        public string PackageVersion { get; set; } = string.Empty;
    }
}
