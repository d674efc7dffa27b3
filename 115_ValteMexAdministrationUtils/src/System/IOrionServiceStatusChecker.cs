/*
 * Abstracts an asynchronous, cancellable wait until the given services have stopped, which returns
 * a boolean outcome.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Administration.Contract.ServiceManager;

namespace ValteMex.Administration.Utils.System
{
    public interface IOrionServiceStatusChecker
    {
        Task<bool> WaitForServicesStoppedAsync(IEnumerable<OrionService> services, CancellationToken cancel);
    }
}
