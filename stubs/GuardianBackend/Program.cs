// Stand-in for the sign-in back end (not the real service): serves IAuthService and
// IGuardianService over code-first gRPC, HTTP/2 only, with its state in memory.
using ProtoBuf.Grpc.Server;

namespace GuardianBackend;

public class Program
{
    public static void Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Services.AddCodeFirstGrpc();
        builder.Services.AddSingleton(builder.Configuration.GetSection("Backend").Get<BackendSettings>() ?? new BackendSettings());
        builder.Services.AddSingleton<BackendStore>();

        var app = builder.Build();
        app.MapGrpcService<AuthService>();
        app.MapGrpcService<GuardianService>();
        app.Run();
    }
}
