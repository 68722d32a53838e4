using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Guardian.Contract.Enums;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Base.Models.Responses;

namespace CYVITIX.Guardian.Contract.Models
{
    [DataContract]
    public class AuthenticationProvidersResponse : GrpcListResponse<AuthenticationProviderType>
    {
        [JsonIgnore]
        [DataMember(Order = 1)]
        public override GrpcError? Error { get; set; }

        [DataMember(Order = 2)]
        public override List<AuthenticationProviderType> Data { get; set; } = new List<AuthenticationProviderType>();
    }
}
