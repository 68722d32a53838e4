using System.Runtime.Serialization;

namespace CYVITIX.Guardian.Contract.Models
{
    [DataContract]
    public class DeleteSpaceGateTenantRequest
    {
        [DataMember(Order = 1)]
        public string TenantCode { get; set; } = string.Empty;

        [DataMember(Order = 2, IsRequired = true)]
        public bool PersistToDatabase { get; set; } = true;
    }
}
