/*
 * Pairs a description with separate read and write flags, both false unless set, so a new instance
 * grants neither.
 */
using System.Runtime.Serialization;

namespace CYVITIX.Guardian.Contract.Models.Data
{
    [DataContract]
    public class UserRoleOperation
    {
        [DataMember(Order = 1)]
        public string Description { get; set; } = string.Empty;

        [DataMember(Order = 2)]
        public bool Read { get; set; } = false;

        [DataMember(Order = 3)]
        public bool Write { get; set; } = false;
    }
}
