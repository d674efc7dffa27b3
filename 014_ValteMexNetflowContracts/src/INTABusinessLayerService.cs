/*
 * WCF contract of the business-layer service. It combines license, notification,
 * applications-change and flows-database operations with the collector operations it inherits. The
 * known-type list lets the serializer handle concrete classes behind interface-typed results, such
 * as LicenseInfo behind ILicenseInfo.
 */
using ValteMex.Orion.Core.Common.Models;
using System;
using System.ServiceModel;

namespace ValteMex.Netflow.Contracts
{
    [ServiceContract(Name = "NTABusinessLayerService", Namespace="http://schemas.valtemex.com/2009/07/NTA")]
    [ServiceKnownType(typeof(LicenseInfo))]
    [ServiceKnownType(typeof(NetflowNotificationItem))]
    [ServiceKnownType(typeof(FlowsDatabaseInfo))]
    [ServiceKnownType(typeof(Node))]
    [ServiceKnownType(typeof(DBNull))]
    public interface INTABusinessLayerService : IDisposable, ICollectorServicesDAL
    {
        /// <summary>
        /// The declared return type is an interface, so serializing the concrete result relies on
        /// the ServiceKnownType entry for LicenseInfo.
        /// </summary>
        [OperationContract(Name="GetLicenseInfo")]
        ILicenseInfo GetLicenseInfo();

        [OperationContract(Name="ResetUnknownTrafficNotifications")]
        void ResetUnknownTrafficNotifications(string accountId);

        [OperationContract(Name="ApplyApplicationsChanges")]
        bool ApplyApplicationsChanges();

        [OperationContract(Name="NetflowNotifications")]
        NetflowNotificationItem[] NetflowNotifications();

        [OperationContract(Name="GetFlowsDatabaseInfo")]
        FlowsDatabaseInfo GetFlowsDatabaseInfo();
    }
}
