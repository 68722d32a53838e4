using System.Threading;
using System.Threading.Tasks;
using Grpc.Net.Client;
using Microsoft.Extensions.Configuration;
using ProtoBuf.Grpc.Client;

namespace CYVITIX.Service.Base.Services.Discovery
{
    /// <summary>
    /// Reads the address of T from configuration "Services:{interface name}" and keeps one client
    /// over it; an empty address means the service is not available.
    /// </summary>
    public class DiscoverableService<T> : IDiscoverableService<T> where T : class
    {
        private readonly string? _address;
        private T? _client;

        public DiscoverableService(IConfiguration configuration)
        {
            _address = configuration[$"Services:{typeof(T).Name}"];
        }

        public Task<T?> GetServiceAsync(CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(_address))
            {
                return Task.FromResult<T?>(null);
            }
            _client ??= GrpcChannel.ForAddress(_address).CreateGrpcService<T>();
            return Task.FromResult<T?>(_client);
        }
    }
}
