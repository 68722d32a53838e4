/*
 * Wraps JsonWebKeyData entries as a key set; Keys starts as an empty array, never null.
 */
using System.Runtime.Serialization;

namespace CYVITIX.Guardian.Contract.Models.Data
{
    [DataContract]
    public class JsonWebKeySetData
    {
        [DataMember(Order = 1)]
        public JsonWebKeyData[] Keys { get; set; } = System.Array.Empty<JsonWebKeyData>();
    }
}
