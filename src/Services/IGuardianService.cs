/*
 * Defines a code-first gRPC service contract, which protobuf-net.Grpc turns into a service
 * definition on the server and into a typed client proxy for callers. Every operation takes one
 * request message plus an optional CallContext and returns a Task of one response message. The
 * operations cover authentication providers, client and CRM token issuing, login start,
 * access-token claim and refresh, Salesforce credentials and limits, user sync, and SpaceGate
 * tenant and user upkeep.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using ProtoBuf.Grpc;
using CYVITIX.Guardian.Contract.Models;

namespace CYVITIX.Guardian.Contract.Services;

/// <summary>
/// By default the interface and method names form the gRPC route, so renaming either breaks
/// existing clients unless they are regenerated together.
/// </summary>
[ServiceContract]
public interface IGuardianService
{
    /// <summary>
    /// CallContext defaults so callers can omit it; it carries call options such as headers and
    /// cancellation.
    /// </summary>
    [OperationContract]
    Task<AuthenticationProvidersResponse> GetAuthenticationProviderAsync(AuthenticationProvidersRequest request, CallContext context = default);

    [OperationContract]
    Task<ClientTokenResponse> GetClientTokenAsync(ClientTokenRequest request, CallContext context = default);
    [OperationContract]
    Task<OpenCTIClientTokenResponse> GetOpenCTIClientTokenAsync(OpenCTIClientTokenRequest request,
        CallContext context = default);
    #region Salesforce Functions    
    /// <summary>
    /// Reuses the OpenCTI request and response types, so changing those messages affects both
    /// operations.
    /// </summary>
    [OperationContract]
    Task<OpenCTIClientTokenResponse> GetSFClientTokenAsync(OpenCTIClientTokenRequest request,
        CallContext context = default);
    [OperationContract]
    Task<SalesforceOrgLimitsResponse> GetSalesforceOrgLimitsAsync(SalesforceOrgLimitsRequest request,
        CallContext context = default);
    #endregion
    [OperationContract]
    Task<LoginInitiateResponse> LoginInitiateAsync(LoginInitiateRequest request, CallContext context = default);
    [OperationContract]
    Task<RefreshTokenResponse> RefreshTokenAsync(RefreshTokenRequest request, CallContext context = default);

    [OperationContract]
    Task<AccessTokenResponse> ClaimAccessTokenAsync(AccessTokenRequest request, CallContext context = default);

    [OperationContract]
    Task<CrmTokenUpdateResponse> CrmTokenUpdateAsync(CrmTokenUpdateRequest request, CallContext context = default);

    /// <summary>
    /// Has its own request type but shares the OpenCTI response type.
    /// </summary>
    [OperationContract]
    Task<OpenCTIClientTokenResponse> GetSCVClientTokenAsync(SCVClientTokenRequest request,
        CallContext context = default);
    [OperationContract]
    Task<GetSfIntegrationCredentialsResponse> GetSfIntegrationCredentialsAsync(GetSfIntegrationCredentialsRequest request,
        CallContext context = default);
    [OperationContract]
    Task<UserSyncResponse> UserSyncAsync(UserSyncRequest request,CallContext context = default);

    /// <summary>
    /// V2 operations keep the same message types as their originals and are exposed as separate
    /// routes alongside them.
    /// </summary>
    [OperationContract]
    Task<AuthenticationProvidersResponse> GetAuthenticationProviderV2Async(AuthenticationProvidersRequest request,
        CallContext context = default);

    [OperationContract]
    Task<LoginInitiateResponse> LoginInitiateV2Async(LoginInitiateRequest request, CallContext context = default);
    
    [OperationContract]
    Task<AccessTokenResponse> ClaimAccessTokenV2Async(AccessTokenRequest request, CallContext context = default);
    [OperationContract]
    Task<GetCrmAccessTokenForIntegrationResponse> GetCrmAccessTokenForIntegrationAsync(
        GetCrmAccessTokenForIntegrationRequest request, CallContext context = default);

    #region SpaceGate tenant management

    /// <summary>
    /// Tenants and users each have a matching upsert and delete, and every operation has its own
    /// request and response types.
    /// </summary>
    [OperationContract]
    Task<UpsertSpaceGateTenantResponse> UpsertSpaceGateTenantAsync(
        UpsertSpaceGateTenantRequest request, CallContext context = default);

    [OperationContract]
    Task<UpsertSpaceGateUserResponse> UpsertSpaceGateUserAsync(
        UpsertSpaceGateUserRequest request, CallContext context = default);

    [OperationContract]
    Task<DeleteSpaceGateTenantResponse> DeleteSpaceGateTenantAsync(
        DeleteSpaceGateTenantRequest request, CallContext context = default);

    [OperationContract]
    Task<DeleteSpaceGateUserResponse> DeleteSpaceGateUserAsync(
        DeleteSpaceGateUserRequest request, CallContext context = default);

    #endregion
}
