// Stand-in for the sign-in back end's IAuthService: OTP login and refresh tokens, in memory.
using System.Security.Cryptography;
using CYVITIX.Guardian.Contract.Models;
using CYVITIX.Guardian.Contract.Services;
using ProtoBuf.Grpc;

namespace GuardianBackend;

public class AuthService : IAuthService
{
    private readonly BackendStore _store;
    private readonly ILogger<AuthService> _logger;

    public AuthService(BackendStore store, ILogger<AuthService> logger)
    {
        _store = store;
        _logger = logger;
    }

    public Task<SendOtpResponse> SendOtpAsync(SendOtpRequest request, CallContext context = default)
    {
        var subject = Subject(request.PhoneNumber, request.Email);
        if (subject == null)
        {
            return Task.FromResult(new SendOtpResponse { Error = BackendStore.Fail(400, "A phone number or an email is required.") });
        }
        var otp = RandomNumberGenerator.GetInt32(1_000_000).ToString("D6");
        _store.Otps[subject] = otp;
        // The log stands in for the SMS or mail that would carry the OTP.
        _logger.LogInformation("OTP for {Subject}: {Otp}", subject, otp);
        return Task.FromResult(new SendOtpResponse { Message = $"OTP sent to {subject}." });
    }

    public Task<VerifyOtpResponse> VerifyOtpAsync(VerifyOtpRequest request, CallContext context = default)
    {
        var subject = Subject(request.PhoneNumber, request.Email);
        if (subject == null || !_store.Otps.TryGetValue(subject, out var otp) || otp != request.Otp
            || !_store.Otps.TryRemove(KeyValuePair.Create(subject, otp)))
        {
            return Task.FromResult(new VerifyOtpResponse { Error = BackendStore.Fail(403, "Invalid OTP.") });
        }
        var (accessToken, refreshToken, expiresIn) = _store.IssuePair(subject);
        return Task.FromResult(new VerifyOtpResponse { AccessToken = accessToken, RefreshToken = refreshToken, AccessTokenExpiresInSeconds = expiresIn });
    }

    public Task<RefreshTokenResponse> RefreshTokenAsync(AuthRefreshTokenRequest request, CallContext context = default)
    {
        return Task.FromResult(_store.Refresh(request.RefreshToken));
    }

    public Task<LogoutResponse> LogoutAsync(LogoutRequest request, CallContext context = default)
    {
        return Task.FromResult(new LogoutResponse { Success = _store.RefreshTokens.TryRemove(request.RefreshToken, out _) });
    }

    private static string? Subject(string? phoneNumber, string? email)
    {
        return !string.IsNullOrEmpty(phoneNumber) ? phoneNumber : !string.IsNullOrEmpty(email) ? email : null;
    }
}
