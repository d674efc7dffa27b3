/*
 * Lists Orion services, finds a service's executable, and runs a start, stop, restart, async
 * restart or stop-and-disable on named services or on all of them, each bounded by a timeout.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValteMex.Administration.Contract.ServiceManager
{
    public interface IServiceManager
    {
        IEnumerable<OrionService> EnumerateOrionServices();

        string GetServiceExecutable(string serviceName);

        /// <summary>
        /// Returns a dictionary mapping string keys to tasks, so callers await each result
        /// separately. Because serviceNames is a params array, it may be empty.
        /// </summary>
        Dictionary<string, Task<ServiceOperationResult>> DoAsync(ServiceOperation operation, TimeSpan timeout, params string[] serviceNames);

        Dictionary<string, Task<ServiceOperationResult>> DoAllAsync(ServiceOperation operation, TimeSpan timeout);
    }

    public enum ServiceOperation
    {
        Start,
        Stop,
        Restart,
        AsyncRestart,
        StopAndDisable,
    }

    /// <summary>
    /// Values are implicit: Unknown is 0 and the rest follow in declaration order from 1.
    /// </summary>
    public enum ServiceStatus
    {
        Unknown,

        ContinuePending,
        Paused,
        PausePending,
        Running,
        StartPending,
        Stopped,
        StopPending
    }

    public enum ServiceType
    {
        WindowsService,
        IISWebSite,
        Dependency
    }
}
