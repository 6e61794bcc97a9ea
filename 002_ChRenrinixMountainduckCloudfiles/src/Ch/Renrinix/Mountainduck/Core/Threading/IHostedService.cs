// A service with a start and a stop, as a host runs it.
using System.Threading;
using System.Threading.Tasks;

namespace Ch.Renrinix.Mountainduck.Core.Threading
{
    public interface IHostedService
    {
        Task StartAsync(CancellationToken cancellationToken);

        Task StopAsync(CancellationToken cancellationToken);
    }
}
