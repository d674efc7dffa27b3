/*
 * Declares the WCF contract for reading maintenance renewal items: one item by its Guid, a list
 * shaped by the includeIgnored flag, and the latest item with no arguments.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    /// <exclude />
    [ServiceContract(Name = "CoreBusinessLayerMaintenanceRenewalItem", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [AuditAttribute]
    [Hubble]
    [I18N]
    public interface ICoreBusinessLayerMaintenanceRenewalItem
    {
        /// <summary>
        /// Renewal items are keyed by Guid here, unlike the integer IDs used by the external
        /// website and job engine contracts in this namespace.
        /// </summary>
        [OperationContract(Name = "GetMaintenanceRenewalNotificationItem")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        MaintenanceRenewalItem GetMaintenanceRenewalNotificationItem(Guid renewalId);

        [OperationContract(Name = "GetMaintenanceRenewalNotificationItems")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        List<MaintenanceRenewalItem> GetMaintenanceRenewalNotificationItems(bool includeIgnored);

        [OperationContract(Name = "GetLatestMaintenanceRenewalItem")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        MaintenanceRenewalItem GetLatestMaintenanceRenewalItem();
    }
}
