/*
 * Exposes start, stop and restart of named services over WCF and tracks the latest operation
 * status of each service. DoOperation marks each name as waiting and passes the names to the
 * service manager. It then attaches a continuation to each returned task that stores the converted
 * result. The statuses live in a static concurrent dictionary that GetOperationsStatuses copies,
 * so callers poll it to learn when operations finish.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

using ValteMex.Administration.Contract.ServiceManager;
using ValteMex.Administration.Contract.ServiceManager.WCF;


namespace ValteMex.Administration.ServiceManager.WCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true,
        AutomaticSessionShutdown = true, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class ServiceManagerService : IServiceManagerService
    {
        private readonly IServiceManager serviceManager;
        /// <summary>
        /// Being static, the statuses are shared by every caller and outlive any instance; no code
        /// here removes an entry.
        /// </summary>
        private static ConcurrentDictionary<string, OperationStatus> latestResults = new ConcurrentDictionary<string, OperationStatus>();

        public ServiceManagerService(IServiceManager serviceManager)
        {
            this.serviceManager = serviceManager;
        }
        
        private static OperationStatus ConvertResult(ServiceOperationResult.ResultType result)
        {
            switch (result)
            {
                case ServiceOperationResult.ResultType.Success:
                    return OperationStatus.Success;

                // A timed-out operation is reported as a timeout.
                case ServiceOperationResult.ResultType.Timeout:
                    return OperationStatus.Timeout;

                case ServiceOperationResult.ResultType.Failure:
                    return OperationStatus.Failure;

                // Any other result value maps to NoResult.
                default:
                    return OperationStatus.NoResult;
            }
        }

        public void Restart(string[] serviceNames)
        {
            DoOperation(serviceNames, ServiceOperation.Restart);
        }

        public void Start(string[] serviceNames)
        {
            DoOperation(serviceNames, ServiceOperation.Start);
        }

        public void Stop(string[] serviceNames)
        {
            DoOperation(serviceNames, ServiceOperation.Stop);
        }

        public IEnumerable<OrionService> GetOrionServices()
        {
            return serviceManager.EnumerateOrionServices();
        }

        public Dictionary<string, OperationStatus> GetOperationsStatuses()
        {
            // Copying gives the caller a snapshot that later status updates do not change.
            return latestResults.ToDictionary(e => e.Key, e => e.Value);
        }

        private void DoOperation(string[] serviceNames,ServiceOperation serviceOperation)
        {
            // A null or empty list returns without touching the statuses or the service manager.
            if(serviceNames == null || serviceNames.Length == 0)
                return;

            foreach(string name in serviceNames)
            {
                // Statuses are set before the operation starts, so a poll made during the call
                // sees WaitingForResult; a repeated name just sets the same value again.
                latestResults.AddOrUpdate(name, OperationStatus.WaitingForResult, (x, y) => OperationStatus.WaitingForResult);
            }

            foreach (var operation in serviceManager.DoAsync(serviceOperation, serviceNames))
            {
                // Each continuation overwrites its name's status when the task finishes. Example:
                // Stop(["A"]) leaves A at WaitingForResult until its task ends with Timeout, and
                // then A becomes Timeout.
                operation.Value.ContinueWith(t => {
                    var result = ConvertResult(t.Result.Result);
                    latestResults.AddOrUpdate(operation.Key, result, (x,y) => result);
                });
            }
        }
    }
}
