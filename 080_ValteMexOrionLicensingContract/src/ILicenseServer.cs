/*
 * Declares the WCF contract through which clients reach the license server for poller
 * registration, licenses, activation, deactivation, assignment, evaluations, leases, imports and
 * license filters. Every operation repeats the same three attributes: an explicit wire name,
 * NetDataContractFormat and a CoreFaultContract fault. A new operation that follows the pattern
 * needs all three. Clients identify operations by the wire names, not by the C# method names. The
 * contract's XML namespace comes from the ServiceContract.Namespace constant, which C# compiles
 * into each referencing assembly, so changing it means rebuilding both sides.
 */
using System;
using System.ServiceModel;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Proxy.Audit;

namespace ValteMex.Orion.Licensing.Contract
{
    /// <summary>
    /// The operations offered by the license server.
    /// </summary>
    [ServiceContractAttribute(Name = "LicenseServerContract", Namespace = ServiceContract.Namespace)]
    [Audit]
    [ValteMex.Orion.Core.Common.Proxy.I18N.I18N]
    public interface ILicenseServer
    {
        /// <summary>
        /// Declaring CoreFaultContract lets the service send a
        /// FaultException&lt;CoreFaultContract&gt; that clients can catch as a typed fault. No
        /// operation sets IsOneWay, so each one, including those returning void, is request-reply
        /// and the caller waits for an answer or a fault.
        /// </summary>
        [OperationContract(Name = "RegisterNewMainPoller")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool RegisterNewMainPoller(byte[] hardwareDetails);

        [OperationContract(Name = "FindAllLicenses")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        License[] FindAllLicenses();

        /// <summary>
        /// This overload and the next share the C# name Activate, and WCF does not allow two
        /// operations with the same name in one contract. The distinct wire names ActivateOnline
        /// and ActivateOffline keep them apart.
        /// </summary>
        [OperationContract(Name = "ActivateOnline")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        ActivationResult Activate(LicenseIdentity licenseToActivate, UserDetailsData userDetails);

        [OperationContract(Name = "ActivateOffline")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        ActivationResult Activate(string licenseToActivate);

        [OperationContract(Name = "Deactivate")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        DeactivationResult Deactivate(LicenseIdentity[] licensesToDeactivate, bool provideReceipt);

        [OperationContract(Name = "FindValidAssignments")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        ValidAssignments FindValidAssignments(LicenseIdentity licenseToAssign);

        [OperationContract(Name = "Assign")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void Assign(LicenseIdentity licenseToAssign, ConsumerIdentity[] toServers);

        [OperationContract(Name = "GetOnlineState")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        OnlineStateResult GetOnlineState();

        [OperationContract(Name = "GetActivationToken")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        string GetActivationToken(LicenseIdentity license);

        [OperationContract(Name = "GetDeactivationReceipt")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        string GetDeactivationReceipt(Guid receiptToken);

        [OperationContract(Name = "GetEvaluationState")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        EvaluationState GetEvaluationState(LicenseFamily licenseToActivate);

        [OperationContract(Name = "GetLeases")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        LeasePackage GetLeases(MachineIdentity machine);

        [OperationContract(Name = "GetAvailableAssignments")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        LicenseUsage GetAvailableAssignments(LicenseFamily license);

        [OperationContract(Name = "GetAvailableHCEvalLicenses")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        HCLicenseType[] GetAvailableHCEvalLicenses();

        [OperationContract(Name = "ActivateHCEval")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        ActivationResult ActivateHCEval(HCLicenseType type);

        /// <summary>
        /// The C# compiler fills in the default of false at each call site compiled against this
        /// interface; the service does not supply it. Changing the default only reaches callers
        /// once they are rebuilt.
        /// </summary>
        [OperationContract(Name = "StartEvaluation")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool StartEvaluation(bool force = false);

        [OperationContract(Name = "SyncLicenses")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void SyncLicenses();

        [OperationContract(Name = "ReloadStore")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void ReloadStore();

        /// <summary>
        /// Ping takes and returns nothing but is still request-reply, so a normal return shows the
        /// service answered and a communication failure reaches the caller as an exception.
        /// </summary>
        [OperationContract(Name = "Ping")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void Ping();

        [OperationContract(Name = "ImportPreflight")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool ImportPreflight();

        [OperationContract(Name = "ImportStart")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        Guid[] ImportStart(string content);

        /// <summary>
        /// The nullable int return allows the service to answer with no number at all, so callers
        /// must handle null before using the value.
        /// </summary>
        [OperationContract(Name = "ImportFinish")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        int? ImportFinish(string content, ConsumerIdentity fromServer);

        [OperationContract(Name = "AddLicenseFilter")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool AddLicenseFilter(LicenseIdentity license, string tag, LicenseType? licenseType, LicenseFilterApplicationMode applicationMode);

        /// <summary>
        /// Like Activate, RemoveLicenseFilter is overloaded, and the tag-based overload below is
        /// exposed as RemoveLicenseFilterByTagName so the two stay distinct on the wire.
        /// </summary>
        [OperationContract(Name = "RemoveLicenseFilter")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool RemoveLicenseFilter(LicenseIdentity license);

        [OperationContract(Name = "RemoveLicenseFilterByTagName")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool RemoveLicenseFilter(string filterTag);

        [OperationContract(Name = "FindFilteredLicenses")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        FilteredLicense[] FindFilteredLicenses();

        [OperationContract(Name = "FindOverriddenLicenses")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        License[] FindOverriddenLicenses();

        [OperationContract(Name = "GetAvailableModuleEvalNames")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        AvailableProducts GetAvailableModuleEvalNames();

        /// <summary>
        /// The wire name ActivateModuleLicenses differs from the C# name
        /// ActivateModuleEvalLicenses. Renaming the method leaves clients unaffected, but changing
        /// the Name breaks callers that use the old one.
        /// </summary>
        [OperationContract(Name = "ActivateModuleLicenses")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        ActivationResult ActivateModuleEvalLicenses(string[] productNames);
    }
}
