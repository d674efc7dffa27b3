/*
 * WCF contract that starts, stops or restarts services by name, lists Orion services, and reports
 * operation statuses as a string-keyed map of OperationStatus values.
 */
using ValteMex.Administration.Contract.WCF;
using System.Collections.Generic;
using System.ServiceModel;

namespace ValteMex.Administration.Contract.ServiceManager.WCF
{
    [ServiceContract]
    public interface IServiceManagerService
    {
        [OperationContract]
        Dictionary<string, OperationStatus> GetOperationsStatuses();

        [OperationContract]
        void Restart(string[] serviceNames);

        [OperationContract]
        void Start(string[] serviceNames);

        [OperationContract]
        void Stop(string[] serviceNames);

        [OperationContract]
        IEnumerable<OrionService> GetOrionServices();
    }

    /// <summary>
    /// Values are implicit and NoResult is 0, so an unset status reads as NoResult.
    /// </summary>
    public enum OperationStatus
    {
        NoResult,
        WaitingForResult,
        Success,
        Timeout,
        Failure,
    }
}
