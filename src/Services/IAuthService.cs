using System.ServiceModel;
using System.Threading.Tasks;
using ProtoBuf.Grpc;
using CYVITIX.Guardian.Contract.Models;

namespace CYVITIX.Guardian.Contract.Services;

/// <summary>
/// Interface to manage the authentication module.
/// </summary>
[ServiceContract]
public interface IAuthService
{
    /// <summary>
    /// Send OTP to the authenticated user's registered phone number.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <param name="context">Call context.</param>
    /// <returns>SendOtpResponse.</returns>
    [OperationContract]
    Task<SendOtpResponse> SendOtpAsync(SendOtpRequest request, ProtoBuf.Grpc.CallContext context = default);

    /// <summary>
    /// Verify OTP and return auth token on success.
    /// </summary>
    /// <param name="request">The verify OTP request.</param>
    /// <param name="context">Call context.</param>
    /// <returns>VerifyOtpResponse.</returns>
    [OperationContract]
    Task<VerifyOtpResponse> VerifyOtpAsync(VerifyOtpRequest request, ProtoBuf.Grpc.CallContext context = default);

    /// <summary>
    /// Refresh the access token using a valid refresh token.
    /// </summary>
    /// <param name="request">The auth refresh token request.</param>
    /// <param name="context">Call context.</param>
    /// <returns>RefreshTokenResponse.</returns>
    [OperationContract]
    Task<RefreshTokenResponse> RefreshTokenAsync(AuthRefreshTokenRequest request, ProtoBuf.Grpc.CallContext context = default);

    /// <summary>
    /// Logout the authenticated user and revoke the token.
    /// </summary>
    /// <param name="request">The logout request.</param>
    /// <param name="context">Call context.</param>
    /// <returns>LogoutResponse.</returns>
    [OperationContract]
    Task<LogoutResponse> LogoutAsync(LogoutRequest request, ProtoBuf.Grpc.CallContext context = default);
}
