/*
 * Asynchronous start, stop, restart and disable for one service. Each operation is bounded by a
 * timeout and returns a ServiceOperationResult. Implementations are disposable.
 */
using System;
using System.Threading.Tasks;

using ValteMex.Administration.Contract.ServiceManager;

namespace ValteMex.Administration.WindowsServices.Models
{
    public interface IOrionServiceController : IDisposable 
    {
        Task<ServiceOperationResult> TryStartAsync(TimeSpan timeout);
        Task<ServiceOperationResult> TryStopAsync(TimeSpan timeout);
        Task<ServiceOperationResult> TryRestartAsync(TimeSpan timeout);
        Task<ServiceOperationResult> TryDisableAsync(TimeSpan timeout);
    }
}
