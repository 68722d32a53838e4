// Stand-in for the sign-in back end: its settings, its in-memory state and the tokens it issues.
using System.Collections.Concurrent;
using System.Security.Claims;
using System.Security.Cryptography;
using CYVITIX.Guardian.Contract.Enums;
using CYVITIX.Guardian.Contract.Models;
using CYVITIX.Service.Base.Models;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace GuardianBackend;

public class TokenSettings
{
    public string Issuer { get; set; } = string.Empty;
    public string Audience { get; set; } = string.Empty;
    public string Key { get; set; } = string.Empty;
    public int LifetimeSeconds { get; set; } = 3600;
}

public class ClientSettings
{
    public string Secret { get; set; } = string.Empty;
    public List<AuthenticationProviderType> Providers { get; set; } = new();
}

public class TenantSettings
{
    public string InstanceUrl { get; set; } = string.Empty;
    public string ClientId { get; set; } = string.Empty;
    public string ClientSecret { get; set; } = string.Empty;
    public int DailyApiRequestsMax { get; set; }
    public int DailyApiRequestsRemaining { get; set; }
}

public class BackendSettings
{
    public Dictionary<string, TokenSettings> Tokens { get; set; } = new();
    public Dictionary<string, ClientSettings> Clients { get; set; } = new();
    public Dictionary<string, TenantSettings> Tenants { get; set; } = new();
}

public record SpaceGateUser(string Email, string ZitadelUserId);

public class BackendStore
{
    public BackendStore(BackendSettings settings)
    {
        Settings = settings;
    }

    public BackendSettings Settings { get; }

    /// <summary>The OTP sent to each phone number or email.</summary>
    public ConcurrentDictionary<string, string> Otps { get; } = new();

    /// <summary>Live refresh tokens and the subject each was issued to.</summary>
    public ConcurrentDictionary<string, string> RefreshTokens { get; } = new();

    /// <summary>Provider logins started and not yet claimed, by state.</summary>
    public ConcurrentDictionary<string, (string ClientId, AuthenticationProviderType Provider)> LoginStates { get; } = new();

    public ConcurrentDictionary<string, string> VendorUserIds { get; } = new();

    public ConcurrentDictionary<string, (string AccessToken, string InstanceUrl)> CrmTokens { get; } = new();

    public ConcurrentDictionary<string, string> SpaceGateTenants { get; } = new();

    public ConcurrentDictionary<(string TenantCode, string UamUserId), SpaceGateUser> SpaceGateUsers { get; } = new();

    public static GrpcError Fail(int statusCode, string message) => new() { StatusCode = statusCode, Message = message };

    public static string NewSecret() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16));

    /// <summary>A signed JWT for the scheme ("Bearer" or "SpaceGate") with the subject as sub.</summary>
    public string IssueJwt(string scheme, string subject)
    {
        var settings = Settings.Tokens[scheme];
        var key = new SymmetricSecurityKey(Convert.FromBase64String(settings.Key));
        return new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
        {
            Issuer = settings.Issuer,
            Audience = settings.Audience,
            Subject = new ClaimsIdentity(new[] { new Claim("sub", subject) }),
            Expires = DateTime.UtcNow.AddSeconds(settings.LifetimeSeconds),
            SigningCredentials = new SigningCredentials(key, SecurityAlgorithms.HmacSha256)
        });
    }

    /// <summary>A Bearer access token and a new refresh token for the subject.</summary>
    public (string AccessToken, string RefreshToken, double ExpiresInSeconds) IssuePair(string subject)
    {
        var refreshToken = NewSecret();
        RefreshTokens[refreshToken] = subject;
        return (IssueJwt("Bearer", subject), refreshToken, Settings.Tokens["Bearer"].LifetimeSeconds);
    }

    /// <summary>Retires a known refresh token and issues a new pair for its subject.</summary>
    public RefreshTokenResponse Refresh(string refreshToken)
    {
        if (!RefreshTokens.TryRemove(refreshToken, out var subject))
        {
            return new RefreshTokenResponse { Error = Fail(403, "Invalid refresh token.") };
        }
        var (accessToken, newRefreshToken, expiresIn) = IssuePair(subject);
        return new RefreshTokenResponse { AccessToken = accessToken, RefreshToken = newRefreshToken, AccessTokenExpiresInSeconds = expiresIn };
    }

    /// <summary>Null when the grant type and client credentials are accepted, else the failure.</summary>
    public GrpcError? CheckClient(string? grantType, string? clientId, string? clientSecret)
    {
        if (grantType != "client_credentials")
        {
            return Fail(400, "grant_type must be client_credentials.");
        }
        if (string.IsNullOrEmpty(clientId) || string.IsNullOrEmpty(clientSecret))
        {
            return Fail(400, "client_id and client_secret are required.");
        }
        if (!Settings.Clients.TryGetValue(clientId, out var client) || client.Secret != clientSecret)
        {
            return Fail(401, "Invalid client credentials.");
        }
        return null;
    }
}
