/*
 * Runs executors asynchronously with cancellation, using a factory to supply observers for their
 * messages.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Administration.InstallExecutor.Executors;

namespace ValteMex.Administration.Download
{
    public interface IDownloadExecutorsRunner
    {
        Task ExecuteAsync(IEnumerable<IExecutor> executors, IDownloadObserverFactory downloadObserverFactory, CancellationToken cancellationToken);
    }
}
