using System.Text.Json.Nodes;
using CYVITIX.Guardian.Contract.Models;
using CYVITIX.Guardian.Contract.Services;
using CYVITIX.Service.Base.Services.Discovery;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Security.Tests;

/// <summary>
/// Each job called over HTTP through the controllers, the base class, discovery and gRPC.
/// </summary>
public class EndpointTests : IClassFixture<GatewayFixture>
{
    private readonly GatewayFixture _gateway;

    public EndpointTests(GatewayFixture gateway)
    {
        _gateway = gateway;
    }

    [Fact]
    public async Task OtpLoginRefreshAndLogout()
    {
        var (status, _) = await _gateway.PostJsonAsync("/auth/otp/send", new { phoneNumber = "+15550101" });
        Assert.Equal(200, status);
        // The code cannot be received by SMS here, so it is read from the back end's store, keyed
        // by the phone number that was just sent.
        var otp = _gateway.Store.Otps["+15550101"];

        (status, var body) = await _gateway.PostJsonAsync("/auth/otp/verify", new { phoneNumber = "+15550101", otp = "wrong" });
        // A wrong code must be refused with 403, both as the HTTP status and as the statusCode
        // field of the body.
        Assert.Equal((403, 403), (status, (int)body!["statusCode"]!));

        (status, body) = await _gateway.PostJsonAsync("/auth/otp/verify", new { phoneNumber = "+15550101", otp });
        Assert.Equal(200, status);
        var accessToken = (string)body!["data"]!["accessToken"]!;
        var refreshToken = (string)body["data"]!["refreshToken"]!;
        Assert.Equal(3600, (double)body["data"]!["accessTokenExpiresInSeconds"]!);

        (status, body) = await _gateway.PostJsonAsync("/auth/token/refresh", new { refreshToken });
        Assert.Equal(200, status);
        // Reusing the first refresh token is refused, so a refresh token works once; the test goes
        // on with the new one from the first refresh response.
        Assert.Equal(403, (await _gateway.PostJsonAsync("/auth/token/refresh", new { refreshToken })).Status);
        refreshToken = (string)body!["data"]!["refreshToken"]!;

        // Logout needs the access token as a bearer header: without it the answer is 401, with it
        // 200, and afterwards the refresh token is dead (403).
        Assert.Equal(401, (await _gateway.PostJsonAsync("/auth/logout", new { refreshToken })).Status);
        (status, body) = await _gateway.PostJsonAsync("/auth/logout", new { refreshToken }, accessToken);
        Assert.Equal((200, true), (status, (bool)body!["data"]!["success"]!));
        Assert.Equal(403, (await _gateway.PostJsonAsync("/auth/token/refresh", new { refreshToken })).Status);
    }

    [Theory]
    [InlineData("")]
    [InlineData("?api-version=2.0")]
    public async Task ProviderLoginByVersion(string version)
    {
        var (status, body) = await _gateway.PostJsonAsync("/connect/providers" + version, new { clientId = "portal" });
        Assert.Equal(200, status);
        // The expected providers, in this order, are those configured for the client "portal".
        Assert.Equal(["Salesforce", "Google", "Microsoft"], body!["data"]!.AsArray().Select(provider => (string)provider!));
        Assert.Equal(404, (await _gateway.PostJsonAsync("/connect/providers" + version, new { clientId = "unknown" })).Status);

        (status, body) = await _gateway.PostJsonAsync("/connect/initiate" + version, new { clientId = "portal", provider = "Google", redirectUri = "http://127.0.0.1/callback" });
        Assert.Equal(200, status);
        var state = (string)body!["data"]!["state"]!;
        Assert.Contains(state, (string)body["data"]!["loginUrl"]!);

        (status, body) = await _gateway.PostJsonAsync("/connect/claim" + version, new { state, code = "code-1" });
        Assert.Equal(200, status);
        // Claiming removes the login state, so a second claim with the same state finds nothing
        // and answers 404.
        Assert.Equal(404, (await _gateway.PostJsonAsync("/connect/claim" + version, new { state, code = "code-1" })).Status);

        (status, body) = await _gateway.PostJsonAsync("/connect/refresh", new { refreshToken = (string)body!["data"]!["refreshToken"]! });
        Assert.Equal(200, status);
        Assert.False(string.IsNullOrEmpty((string?)body!["data"]!["accessToken"]));
    }

    [Theory]
    [InlineData("/connect/token")]
    [InlineData("/connect/openctitoken")]
    [InlineData("/connect/sfclienttoken")]
    [InlineData("/connect/tenant-token")]
    public async Task ClientTokens(string path)
    {
        var (status, body) = await _gateway.PostFormAsync(path, ("grant_type", "client_credentials"), ("client_id", "portal"), ("client_secret", "portal-secret"));
        Assert.Equal(200, status);
        // A successful answer must hold exactly these three fields, in this order, with no error
        // field.
        Assert.Equal(["access_token", "token_type", "expires_in"], body!.AsObject().Select(field => field.Key));

        (status, body) = await _gateway.PostFormAsync(path, ("grant_type", "client_credentials"), ("client_id", "portal"), ("client_secret", "wrong"));
        // A wrong secret gives 401 in both the HTTP status and the body's statusCode.
        Assert.Equal((401, 401), (status, (int)body!["statusCode"]!));

        // A missing secret is not refused by model validation but passed on to the back end.
        (status, body) = await _gateway.PostFormAsync(path, ("grant_type", "client_credentials"), ("client_id", "portal"));
        Assert.Equal((400, "client_id and client_secret are required."), (status, (string?)body!["message"]));
    }

    [Fact]
    public async Task SalesforceLimits()
    {
        var (status, body) = await _gateway.SendAsync(HttpMethod.Get, "/connect/salesforce/limits?tenant_code=acme");
        Assert.Equal((200, 15000, 14250), (status, (int)body!["dailyApiRequestsMax"]!, (int)body["dailyApiRequestsRemaining"]!));
        Assert.Equal(404, (await _gateway.SendAsync(HttpMethod.Get, "/connect/salesforce/limits?tenant_code=unknown")).Status);
    }

    [Fact]
    public async Task TenantTokenEndpointsNeedTheSpaceGateScheme()
    {
        // Both tokens come from the "spacegate" client; only the tenant-token route issues one of
        // the SpaceGate scheme.
        var tenantToken = await TokenAsync("/connect/tenant-token");
        var bearerToken = await TokenAsync("/connect/token");

        var (status, body) = await _gateway.SendAsync(HttpMethod.Get, "/connect/sf-integration-credentials?tenant_code=acme", bearer: tenantToken);
        Assert.Equal((200, "acme-sf-client"), (status, (string?)body!["clientId"]));
        // An ordinary bearer token from the same client is refused with 401 on the tenant routes.
        Assert.Equal(401, (await _gateway.SendAsync(HttpMethod.Get, "/connect/sf-integration-credentials?tenant_code=acme", bearer: bearerToken)).Status);

        var users = new { users = new[] { new { sfUserId = "005A", email = "ana@acme.test" }, new { sfUserId = "005B", email = "" } } };
        (status, body) = await _gateway.PostJsonAsync("/connect/usersync", users, tenantToken);
        Assert.Equal((200, "005A", "005B"), (status, (string?)body!["data"]![0]!["sfUserId"], (string?)body["errors"]![0]!["sfUserId"]));
        Assert.Equal(401, (await _gateway.PostJsonAsync("/connect/usersync", users, bearerToken)).Status);
    }

    [Fact]
    public async Task NoBackendAddressAnswers503()
    {
        // The address is cleared only in this derived host, which is disposed at the end of the
        // test, so the shared fixture keeps its back end.
        using var service = _gateway.Service.WithWebHostBuilder(builder => builder.UseSetting("Services:IAuthService", ""));
        using var response = await service.CreateClient().PostAsync("/auth/otp/send", System.Net.Http.Json.JsonContent.Create(new { phoneNumber = "+15550101" }));
        var body = JsonNode.Parse(await response.Content.ReadAsStringAsync())!;
        // The 503 must appear in both the HTTP status and the body, and the message names the
        // service that has no address.
        Assert.Equal((503, 503), ((int)response.StatusCode, (int)body["statusCode"]!));
        Assert.Contains("IAuthService", (string)body["message"]!);
    }

    [Fact]
    public async Task ContractOnlyOperationsThroughDiscovery()
    {
        // Gets the same gRPC client the service would use, so the calls below reach the back end
        // without any HTTP route.
        var guardian = (await _gateway.Service.Services.GetRequiredService<IDiscoverableService<IGuardianService>>().GetServiceAsync(default))!;

        Assert.Equal("Created", (await guardian.UpsertSpaceGateTenantAsync(new() { TenantCode = "globex", Name = "Globex" })).Operation);
        var user = await guardian.UpsertSpaceGateUserAsync(new() { TenantCode = "globex", UamUserId = "u1", Email = "hank@globex.test", PersistToDatabase = false });
        Assert.Equal(("Created", "NotPersisted"), (user.Operation, user.SyncStatus));
        // PersistToDatabase is not set here, yet "Persisted" is expected, which needs the request
        // to default it to true; the update must keep the ZitadelUserId given on creation.
        var updated = await guardian.UpsertSpaceGateUserAsync(new() { TenantCode = "globex", UamUserId = "u1", Email = "hank@globex.test" });
        Assert.Equal(("Updated", user.ZitadelUserId, "Persisted"), (updated.Operation, updated.ZitadelUserId, updated.SyncStatus));

        var deletedUser = await guardian.DeleteSpaceGateUserAsync(new() { TenantCode = "globex", UamUserId = "u1", PersistToDatabase = false });
        Assert.Equal(("Deleted", "NotPersisted"), (deletedUser.Operation, deletedUser.SyncStatus));
        // A second delete of the same user, and below of the same tenant, must answer 404.
        Assert.Equal(404, (await guardian.DeleteSpaceGateUserAsync(new() { TenantCode = "globex", UamUserId = "u1" })).Error?.StatusCode);
        var deletedTenant = await guardian.DeleteSpaceGateTenantAsync(new() { TenantCode = "globex", PersistToDatabase = false });
        Assert.Equal(("Deleted", "NotPersisted"), (deletedTenant.Operation, deletedTenant.SyncStatus));
        Assert.Equal(404, (await guardian.DeleteSpaceGateTenantAsync(new() { TenantCode = "globex" })).Error?.StatusCode);

        // No test in this class stores a CRM token for "acme" before this line, so the first read
        // answers 404 and the read after the update returns what was stored.
        Assert.Equal(404, (await guardian.GetCrmAccessTokenForIntegrationAsync(new() { TenantCode = "acme" })).Error?.StatusCode);
        Assert.True((await guardian.CrmTokenUpdateAsync(new() { TenantCode = "acme", AccessToken = "crm-token", InstanceUrl = "https://acme.crm.test" })).Updated);
        var crm = await guardian.GetCrmAccessTokenForIntegrationAsync(new() { TenantCode = "acme" });
        Assert.Equal(("crm-token", "https://acme.crm.test"), (crm.AccessToken, crm.InstanceUrl));
    }

    private async Task<string> TokenAsync(string path)
    {
        var (_, body) = await _gateway.PostFormAsync(path, ("grant_type", "client_credentials"), ("client_id", "spacegate"), ("client_secret", "spacegate-secret"));
        return (string)body!["access_token"]!;
    }
}
