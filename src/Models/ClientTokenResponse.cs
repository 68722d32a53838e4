using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Base.Models.Responses;

namespace CYVITIX.Guardian.Contract.Models
{
    [DataContract]
    public class ClientTokenResponse : GrpcResponse
    {
        [JsonIgnore]
        [DataMember(Order = 1)]
        public override GrpcError? Error { get; set; }

        [JsonPropertyName("access_token")]
        [DataMember(Order = 2)]
        public string AccessToken { get; set; } = string.Empty;

        [JsonPropertyName("token_type")]
        [DataMember(Order = 3)]
        public string TokenType { get; set; } = string.Empty;

        [JsonPropertyName("expires_in")]
        [DataMember(Order = 4)]
        public int ExpiresIn { get; set; }
    }
}
