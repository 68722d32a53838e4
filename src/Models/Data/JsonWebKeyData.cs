/*
 * Holds the members of one JSON Web Key, with N and E carrying an RSA public key's modulus and
 * exponent. Every string starts empty rather than null, and the Order values fix each member's
 * position in the data contract.
 */
using System.Runtime.Serialization;

namespace CYVITIX.Guardian.Contract.Models.Data
{
    [DataContract]
    public class JsonWebKeyData
    {
        [DataMember(Order = 1)]
        public string Alg { get; set; } = string.Empty;

        [DataMember(Order = 2)]
        public string Kty { get; set; } = string.Empty;

        [DataMember(Order = 3)]
        public string Use { get; set; } = string.Empty;

        [DataMember(Order = 4)]
        public string Kid { get; set; } = string.Empty;

        [DataMember(Order = 5)]
        public string X5t { get; set; } = string.Empty;

        [DataMember(Order = 6)]
        public string N { get; set; } = string.Empty;

        [DataMember(Order = 7)]
        public string E { get; set; } = string.Empty;
    }
}
