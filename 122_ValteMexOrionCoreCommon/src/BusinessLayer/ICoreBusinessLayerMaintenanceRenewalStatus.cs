/*
 * Declares the WCF contract for maintenance renewal checks: GetMaintenanceRenewalsCheckStatus
 * returns a MaintenanceRenewalsCheckStatus value, and ForceMaintenanceRenewalsCheck takes no
 * arguments and returns nothing. Within this contract, the status operation is the only way to
 * read anything back after forcing a check.
 */
using System.ServiceModel;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    /// <exclude />
    [ServiceContract(Name = "CoreBusinessLayerMaintenanceRenewalStatus", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [AuditAttribute]
    [Hubble]
    [I18N]
    public interface ICoreBusinessLayerMaintenanceRenewalStatus
    {
        [OperationContract(Name = "GetMaintenanceRenewalsCheckStatus")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        MaintenanceRenewalsCheckStatus GetMaintenanceRenewalsCheckStatus();

        [OperationContract(Name = "ForceMaintenanceRenewalsCheck")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void ForceMaintenanceRenewalsCheck();
    }
}
