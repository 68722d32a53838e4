using System.Threading;
using System.Threading.Tasks;

namespace CYVITIX.Service.Base.Services.Discovery
{
    /// <summary>
    /// Finds a client of the gRPC service T; null when no instance of it is known.
    /// </summary>
    public interface IDiscoverableService<T> where T : class
    {
        Task<T?> GetServiceAsync(CancellationToken cancellationToken);
    }
}
