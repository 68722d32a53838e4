using System.Runtime.Serialization;

namespace CYVITIX.Service.Base.Models
{
    /// <summary>
    /// A back-end failure carried in a response message; StatusCode is the HTTP status to answer.
    /// </summary>
    [DataContract]
    public class GrpcError
    {
        [DataMember(Order = 1)]
        public int StatusCode { get; set; }

        [DataMember(Order = 2)]
        public string Message { get; set; } = string.Empty;
    }
}
