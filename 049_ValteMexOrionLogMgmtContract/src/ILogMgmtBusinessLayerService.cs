/*
 * Service contract for log-management business-layer operations: starting and stopping node
 * monitoring, reading the default action account, propagating message-source status changes,
 * enabling or disabling rules by ID, and license queries. Every operation carries an explicit wire
 * name, the NetDataContractFormat attribute and a CoreFaultContract fault declaration, so renaming
 * a C# method leaves its wire name unchanged.
 */
using System;
using System.ServiceModel;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.LogMgmt.Contract.Models;
using LogMgmtMonitorNodesOptions = ValteMex.Orion.LogMgmt.Contract.Models.Enums.MonitorNodesOptions;

namespace ValteMex.Orion.LogMgmt.Contract
{
    /// <summary>
    /// The contract name and namespace form the service's identity on the wire; clients bind to
    /// them, so changing either breaks existing callers.
    /// </summary>
    [ServiceContract(Name = "OLM.BusinessLayer", Namespace = "http://schemas.valtemex.com/2018/05/OLM/BusinessLayerPlugin")]
    public interface ILogMgmtBusinessLayerService
    {
        /// <summary>
        /// Takes node IDs, option flags and the acting username; the result exposes only a Success
        /// flag.
        /// </summary>
        [OperationContract(Name = "MonitorNodes"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        IMonitorNodesResult MonitorNodes(int[] nodeIDs, LogMgmtMonitorNodesOptions options, String username);

        [OperationContract(Name = "GetDefaultActionAccount"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        string GetDefaultActionAccount();

        /// <summary>
        /// Counterpart of MonitorNodes, with no options and no result.
        /// </summary>
        [OperationContract(Name = "DontMonitorNodes"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void DontMonitorNodes(int[] nodeIDs, string username);

        /// <summary>
        /// Takes the whole batch of message-source status changes as a single array.
        /// </summary>
        [OperationContract(Name = "PropagateConfiguration"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void PropagateConfiguration(MessageSourceStatus[] messageSourceStatusChanges);

        /// <summary>
        /// Rules are addressed by Guid; the username accompanies the change, as in DisableRule.
        /// </summary>
        [OperationContract(Name = "EnableRule"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void EnableRule(Guid ruleId, string username);

        [OperationContract(Name = "DisableRule"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void DisableRule(Guid ruleId, string username);

        #region Licensing

        /// <summary>
        /// Licensing members mirror ILicensingService; LicensingMode and LogSourceType are
        /// qualified through Models.Enums because only an alias, not that namespace, is imported.
        /// </summary>
        [OperationContract(Name = "IsLicenseValid"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool IsLicenseValid();

        [OperationContract(Name = "GetLicensingMode"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        Models.Enums.LicensingMode GetLicensingMode();

        [OperationContract(Name = "GetMaxElementCount"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        int GetMaxElementCount();

        [OperationContract(Name = "GetLicensedElementsCount"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        int GetLicensedElementsCount();

        [OperationContract(Name = "GetLicensedNodes"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        int[] GetLicensedNodes();

        [OperationContract(Name = "IsFullLicenseValid"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool IsFullLicenseValid();

        [OperationContract(Name = "IsFullLicensedNode"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool IsFullLicensedNode(int nodeId);

        [OperationContract(Name = "IsLicensedNode"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool IsLicensedNode(int nodeId);

        [OperationContract(Name = "GetNodeIdsWithMonitoredFlag"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        int[] GetNodeIdsWithMonitoredFlag();

        [OperationContract(Name = "GetLicensedLogSourceTypes"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        Models.Enums.LogSourceType[] GetLicensedLogSourceTypes();

        [OperationContract(Name = "GetAvailableLicenseCount"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        int GetAvailableLicenseCount();

        [OperationContract(Name = "ForceToRefreshLicense"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void ForceToRefreshLicense();

        /// <summary>
        /// Stands in for the evaluation-activation calls of ILicensingService; this contract has no
        /// operation that activates an evaluation.
        /// </summary>
        [OperationContract(Name = "HasEvaluationExpired"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool HasEvaluationExpired();

        #endregion
    }
}
