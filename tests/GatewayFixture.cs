using System.Net.Http.Json;
using System.Text.Json.Nodes;
using GuardianBackend;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;

namespace Security.Tests;

/// <summary>
/// The stand-in back end on a free 127.0.0.1 port, and the service joined to it as Program joins
/// it, with only the back ends' addresses set.
/// </summary>
public sealed class GatewayFixture : IDisposable
{
    public GatewayFixture()
    {
        // Port 0 lets the system choose a free port, and UseKestrel with StartServer puts the back
        // end on a real socket that the service can reach by address.
        Backend = new WebApplicationFactory<GuardianBackend.Program>()
            .WithWebHostBuilder(builder => builder.UseSetting("Kestrel:Endpoints:Grpc:Url", "http://127.0.0.1:0"));
        Backend.UseKestrel();
        Backend.StartServer();
        // The bound address, with its chosen port, is known only after the server has started.
        var address = Backend.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();

        Service = new WebApplicationFactory<Program>().WithWebHostBuilder(builder => builder
            .UseSetting("Services:IAuthService", address)
            .UseSetting("Services:IGuardianService", address));
        Client = Service.CreateClient();
    }

    public WebApplicationFactory<GuardianBackend.Program> Backend { get; }

    public WebApplicationFactory<Program> Service { get; }

    public HttpClient Client { get; }

    /// <summary>
    /// The same singleton the gRPC handlers use, so tests see live back-end state.
    /// </summary>
    public BackendStore Store => Backend.Services.GetRequiredService<BackendStore>();

    public async Task<(int Status, JsonNode? Body)> SendAsync(HttpMethod method, string path, HttpContent? content = null, string? bearer = null)
    {
        using var request = new HttpRequestMessage(method, path) { Content = content };
        if (bearer != null)
        {
            request.Headers.Authorization = new("Bearer", bearer);
        }
        using var response = await Client.SendAsync(request);
        var text = await response.Content.ReadAsStringAsync();
        // An empty response body gives null instead of a parse error.
        return ((int)response.StatusCode, text.Length == 0 ? null : JsonNode.Parse(text));
    }

    public Task<(int Status, JsonNode? Body)> PostJsonAsync(string path, object body, string? bearer = null)
        => SendAsync(HttpMethod.Post, path, JsonContent.Create(body), bearer);

    public Task<(int Status, JsonNode? Body)> PostFormAsync(string path, params (string Key, string Value)[] fields)
        => SendAsync(HttpMethod.Post, path, new FormUrlEncodedContent(fields.Select(f => KeyValuePair.Create(f.Key, f.Value))));

    public void Dispose()
    {
        Client.Dispose();
        // The service is disposed before the back end it calls.
        Service.Dispose();
        Backend.Dispose();
    }
}
