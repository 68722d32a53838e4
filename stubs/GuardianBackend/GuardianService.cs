// Stand-in for the sign-in back end's IGuardianService: provider login, client tokens, Salesforce
// tenant data and SpaceGate sync, computed from its settings and kept in memory.
using CYVITIX.Guardian.Contract.Models;
using CYVITIX.Guardian.Contract.Services;
using CYVITIX.Service.Base.Models;
using ProtoBuf.Grpc;

namespace GuardianBackend;

public class GuardianService : IGuardianService
{
    private readonly BackendStore _store;

    public GuardianService(BackendStore store)
    {
        _store = store;
    }

    public Task<AuthenticationProvidersResponse> GetAuthenticationProviderAsync(AuthenticationProvidersRequest request, CallContext context = default)
    {
        if (!_store.Settings.Clients.TryGetValue(request.ClientId, out var client))
        {
            return Task.FromResult(new AuthenticationProvidersResponse { Error = BackendStore.Fail(404, $"Unknown client {request.ClientId}.") });
        }
        return Task.FromResult(new AuthenticationProvidersResponse { Data = client.Providers.ToList() });
    }

    public Task<AuthenticationProvidersResponse> GetAuthenticationProviderV2Async(AuthenticationProvidersRequest request, CallContext context = default)
        => GetAuthenticationProviderAsync(request, context);

    public Task<LoginInitiateResponse> LoginInitiateAsync(LoginInitiateRequest request, CallContext context = default)
    {
        if (!_store.Settings.Clients.TryGetValue(request.ClientId, out var client))
        {
            return Task.FromResult(new LoginInitiateResponse { Error = BackendStore.Fail(404, $"Unknown client {request.ClientId}.") });
        }
        if (!client.Providers.Contains(request.Provider))
        {
            return Task.FromResult(new LoginInitiateResponse { Error = BackendStore.Fail(400, $"{request.Provider} is not a provider of {request.ClientId}.") });
        }
        var state = BackendStore.NewSecret();
        _store.LoginStates[state] = (request.ClientId, request.Provider);
        var loginUrl = $"https://{request.Provider.ToString().ToLowerInvariant()}.login.test/authorize?client_id={Uri.EscapeDataString(request.ClientId)}"
            + $"&redirect_uri={Uri.EscapeDataString(request.RedirectUri)}&state={state}";
        return Task.FromResult(new LoginInitiateResponse { LoginUrl = loginUrl, State = state });
    }

    public Task<LoginInitiateResponse> LoginInitiateV2Async(LoginInitiateRequest request, CallContext context = default)
        => LoginInitiateAsync(request, context);

    public Task<AccessTokenResponse> ClaimAccessTokenAsync(AccessTokenRequest request, CallContext context = default)
    {
        if (string.IsNullOrEmpty(request.Code))
        {
            return Task.FromResult(new AccessTokenResponse { Error = BackendStore.Fail(400, "A code is required.") });
        }
        if (!_store.LoginStates.TryRemove(request.State, out var login))
        {
            return Task.FromResult(new AccessTokenResponse { Error = BackendStore.Fail(404, "Unknown state.") });
        }
        var (accessToken, refreshToken, expiresIn) = _store.IssuePair($"{login.Provider}:{request.Code}");
        return Task.FromResult(new AccessTokenResponse { AccessToken = accessToken, RefreshToken = refreshToken, AccessTokenExpiresInSeconds = expiresIn });
    }

    public Task<AccessTokenResponse> ClaimAccessTokenV2Async(AccessTokenRequest request, CallContext context = default)
        => ClaimAccessTokenAsync(request, context);

    public Task<RefreshTokenResponse> RefreshTokenAsync(RefreshTokenRequest request, CallContext context = default)
        => Task.FromResult(_store.Refresh(request.RefreshToken));

    public Task<ClientTokenResponse> GetClientTokenAsync(ClientTokenRequest request, CallContext context = default)
    {
        var token = ClientToken("Bearer", request.GrantType, request.ClientId, request.ClientSecret);
        return Task.FromResult(new ClientTokenResponse { Error = token.Error, AccessToken = token.AccessToken, TokenType = token.TokenType, ExpiresIn = token.ExpiresIn });
    }

    public Task<OpenCTIClientTokenResponse> GetOpenCTIClientTokenAsync(OpenCTIClientTokenRequest request, CallContext context = default)
        => Task.FromResult(ClientToken("Bearer", request.GrantType, request.ClientId, request.ClientSecret));

    public Task<OpenCTIClientTokenResponse> GetSFClientTokenAsync(OpenCTIClientTokenRequest request, CallContext context = default)
        => Task.FromResult(ClientToken("Bearer", request.GrantType, request.ClientId, request.ClientSecret));

    /// <summary>The tenant token: the same client check, but a token of the SpaceGate scheme.</summary>
    public Task<OpenCTIClientTokenResponse> GetSCVClientTokenAsync(SCVClientTokenRequest request, CallContext context = default)
        => Task.FromResult(ClientToken("SpaceGate", request.GrantType, request.ClientId, request.ClientSecret));

    public Task<SalesforceOrgLimitsResponse> GetSalesforceOrgLimitsAsync(SalesforceOrgLimitsRequest request, CallContext context = default)
    {
        if (!_store.Settings.Tenants.TryGetValue(request.TenantCode, out var tenant))
        {
            return Task.FromResult(new SalesforceOrgLimitsResponse { Error = UnknownTenant(request.TenantCode) });
        }
        return Task.FromResult(new SalesforceOrgLimitsResponse
        {
            TenantCode = request.TenantCode,
            DailyApiRequestsMax = tenant.DailyApiRequestsMax,
            DailyApiRequestsRemaining = tenant.DailyApiRequestsRemaining
        });
    }

    public Task<GetSfIntegrationCredentialsResponse> GetSfIntegrationCredentialsAsync(GetSfIntegrationCredentialsRequest request, CallContext context = default)
    {
        if (!_store.Settings.Tenants.TryGetValue(request.TenantCode, out var tenant))
        {
            return Task.FromResult(new GetSfIntegrationCredentialsResponse { Error = UnknownTenant(request.TenantCode) });
        }
        return Task.FromResult(new GetSfIntegrationCredentialsResponse
        {
            TenantCode = request.TenantCode,
            InstanceUrl = tenant.InstanceUrl,
            ClientId = tenant.ClientId,
            ClientSecret = tenant.ClientSecret
        });
    }

    /// <summary>Maps each Salesforce user to a vendor user id, the same id for the same email.</summary>
    public Task<UserSyncResponse> UserSyncAsync(UserSyncRequest request, CallContext context = default)
    {
        var response = new UserSyncResponse();
        foreach (var user in request.Users)
        {
            if (string.IsNullOrWhiteSpace(user.Email))
            {
                response.Errors.Add(new UserSyncError { SfUserId = user.SfUserId, Email = user.Email, Reason = "An email is required." });
                continue;
            }
            var vendorUserId = _store.VendorUserIds.GetOrAdd(user.Email.Trim().ToLowerInvariant(), _ => Guid.NewGuid().ToString());
            response.Data.Add(new UserSyncMapping { SfUserId = user.SfUserId, VendorUserId = vendorUserId });
        }
        return Task.FromResult(response);
    }

    public Task<CrmTokenUpdateResponse> CrmTokenUpdateAsync(CrmTokenUpdateRequest request, CallContext context = default)
    {
        if (!_store.Settings.Tenants.ContainsKey(request.TenantCode))
        {
            return Task.FromResult(new CrmTokenUpdateResponse { Error = UnknownTenant(request.TenantCode) });
        }
        _store.CrmTokens[request.TenantCode] = (request.AccessToken, request.InstanceUrl);
        return Task.FromResult(new CrmTokenUpdateResponse { TenantCode = request.TenantCode, Updated = true });
    }

    public Task<GetCrmAccessTokenForIntegrationResponse> GetCrmAccessTokenForIntegrationAsync(GetCrmAccessTokenForIntegrationRequest request, CallContext context = default)
    {
        if (!_store.CrmTokens.TryGetValue(request.TenantCode, out var token))
        {
            return Task.FromResult(new GetCrmAccessTokenForIntegrationResponse { Error = BackendStore.Fail(404, $"No CRM token for tenant {request.TenantCode}.") });
        }
        return Task.FromResult(new GetCrmAccessTokenForIntegrationResponse { AccessToken = token.AccessToken, InstanceUrl = token.InstanceUrl });
    }

    public Task<UpsertSpaceGateTenantResponse> UpsertSpaceGateTenantAsync(UpsertSpaceGateTenantRequest request, CallContext context = default)
    {
        if (string.IsNullOrEmpty(request.TenantCode))
        {
            return Task.FromResult(new UpsertSpaceGateTenantResponse { Error = BackendStore.Fail(400, "A tenant code is required.") });
        }
        var created = _store.SpaceGateTenants.TryAdd(request.TenantCode, request.Name);
        _store.SpaceGateTenants[request.TenantCode] = request.Name;
        return Task.FromResult(new UpsertSpaceGateTenantResponse
        {
            TenantCode = request.TenantCode,
            Operation = created ? "Created" : "Updated",
            SyncStatus = SyncStatus(true)
        });
    }

    public Task<DeleteSpaceGateTenantResponse> DeleteSpaceGateTenantAsync(DeleteSpaceGateTenantRequest request, CallContext context = default)
    {
        if (!_store.SpaceGateTenants.TryRemove(request.TenantCode, out _))
        {
            return Task.FromResult(new DeleteSpaceGateTenantResponse { Error = UnknownTenant(request.TenantCode) });
        }
        foreach (var key in _store.SpaceGateUsers.Keys.Where(key => key.TenantCode == request.TenantCode))
        {
            _store.SpaceGateUsers.TryRemove(key, out _);
        }
        return Task.FromResult(new DeleteSpaceGateTenantResponse
        {
            TenantCode = request.TenantCode,
            Operation = "Deleted",
            SyncStatus = SyncStatus(request.PersistToDatabase)
        });
    }

    public Task<UpsertSpaceGateUserResponse> UpsertSpaceGateUserAsync(UpsertSpaceGateUserRequest request, CallContext context = default)
    {
        if (!_store.SpaceGateTenants.ContainsKey(request.TenantCode))
        {
            return Task.FromResult(new UpsertSpaceGateUserResponse { Error = UnknownTenant(request.TenantCode) });
        }
        if (string.IsNullOrEmpty(request.UamUserId))
        {
            return Task.FromResult(new UpsertSpaceGateUserResponse { Error = BackendStore.Fail(400, "A UAM user id is required.") });
        }
        var key = (request.TenantCode, request.UamUserId);
        var created = !_store.SpaceGateUsers.TryGetValue(key, out var user);
        user = new SpaceGateUser(request.Email, created ? Guid.NewGuid().ToString() : user!.ZitadelUserId);
        _store.SpaceGateUsers[key] = user;
        return Task.FromResult(new UpsertSpaceGateUserResponse
        {
            TenantCode = request.TenantCode,
            UamUserId = request.UamUserId,
            ZitadelUserId = user.ZitadelUserId,
            Operation = created ? "Created" : "Updated",
            SyncStatus = SyncStatus(request.PersistToDatabase)
        });
    }

    public Task<DeleteSpaceGateUserResponse> DeleteSpaceGateUserAsync(DeleteSpaceGateUserRequest request, CallContext context = default)
    {
        if (!_store.SpaceGateUsers.TryRemove((request.TenantCode, request.UamUserId), out var user))
        {
            return Task.FromResult(new DeleteSpaceGateUserResponse { Error = BackendStore.Fail(404, $"Unknown user {request.UamUserId} of tenant {request.TenantCode}.") });
        }
        return Task.FromResult(new DeleteSpaceGateUserResponse
        {
            TenantCode = request.TenantCode,
            UamUserId = request.UamUserId,
            ZitadelUserId = user.ZitadelUserId,
            Operation = "Deleted",
            SyncStatus = SyncStatus(request.PersistToDatabase)
        });
    }

    private OpenCTIClientTokenResponse ClientToken(string scheme, string? grantType, string? clientId, string? clientSecret)
    {
        var error = _store.CheckClient(grantType, clientId, clientSecret);
        if (error != null)
        {
            return new OpenCTIClientTokenResponse { Error = error };
        }
        return new OpenCTIClientTokenResponse
        {
            AccessToken = _store.IssueJwt(scheme, clientId!),
            TokenType = "Bearer",
            ExpiresIn = _store.Settings.Tokens[scheme].LifetimeSeconds
        };
    }

    private static GrpcError UnknownTenant(string tenantCode) => BackendStore.Fail(404, $"Unknown tenant {tenantCode}.");

    private static string SyncStatus(bool persistToDatabase) => persistToDatabase ? "Persisted" : "NotPersisted";
}
