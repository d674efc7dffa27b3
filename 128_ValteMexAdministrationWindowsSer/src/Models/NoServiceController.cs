/*
 * Implements IOrionServiceController with no service behind it. Every operation returns an already
 * completed Failure whose message is the class name, and disposal releases nothing.
 * AsyncWindowsServiceController passes one wherever a disposable is required but its own
 * controller must stay open.
 */
using System;
using System.Threading.Tasks;
using ValteMex.Administration.Contract.ServiceManager;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.WindowsServices.Models
{
    public class NoServiceController : DisposableBase, IOrionServiceController
    {
        /// <summary>
        /// Creates a fresh result on each call, so callers never share a result instance.
        /// </summary>
        private Task<ServiceOperationResult> DummyOperation()
        {
            return Task.FromResult(new ServiceOperationResult(ServiceOperationResult.ResultType.Failure, nameof(NoServiceController)));
        }

        public Task<ServiceOperationResult> TryRestartAsync(TimeSpan timeout)
        {
            return DummyOperation();
        }

        public Task<ServiceOperationResult> TryDisableAsync(TimeSpan timeout)
        {
            return DummyOperation();
        }

        public Task<ServiceOperationResult> TryStartAsync(TimeSpan timeout)
        {
            return DummyOperation();
        }

        public Task<ServiceOperationResult> TryStopAsync(TimeSpan timeout)
        {
            return DummyOperation();
        }

        /// <summary>
        /// Intentionally empty, which lets callers dispose instances freely without affecting any
        /// service.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
        }
    }
}
