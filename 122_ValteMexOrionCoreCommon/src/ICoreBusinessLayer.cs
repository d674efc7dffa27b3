using System;
using System.ServiceModel;
using ValteMex.Orion.Core.Common.BusinessLayer;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;

namespace ValteMex.Orion.Core.Common
{
	/// <summary>
	/// The Core Business Layer service contract: every ICoreBusinessLayer* part on one channel.
	/// </summary>
	[ServiceContract(Name = "CoreBusinessLayer", Namespace = "http://schemas.valtemex.com/2008/Core")]
	[AuditAttribute]
	[Hubble]
	[I18N]
	public interface ICoreBusinessLayer : IDisposable,
		ICoreBusinessLayerAction,
		ICoreBusinessLayerAgent,
		ICoreBusinessLayerAlert,
		ICoreBusinessLayerAlertMigration,
		ICoreBusinessLayerAudit,
		ICoreBusinessLayerBlog,
		ICoreBusinessLayerCustomProperty,
		ICoreBusinessLayerDependency,
		ICoreBusinessLayerDiscovery,
		ICoreBusinessLayerEngine,
		ICoreBusinessLayerEvent,
		ICoreBusinessLayerExternalWebsite,
		ICoreBusinessLayerFault,
		ICoreBusinessLayerJobEngine,
		ICoreBusinessLayerLicensing,
		ICoreBusinessLayerMacroParser,
		ICoreBusinessLayerMaintenanceRenewalItem,
		ICoreBusinessLayerMaintenanceRenewalStatus,
		ICoreBusinessLayerMib,
		ICoreBusinessLayerModule,
		ICoreBusinessLayerModuleLicenseFilter,
		ICoreBusinessLayerNetObject,
		ICoreBusinessLayerNetworkDevice,
		ICoreBusinessLayerNode,
		ICoreBusinessLayerNodeSettings,
		ICoreBusinessLayerNotificationItem,
		ICoreBusinessLayerNotificationItemType,
		ICoreBusinessLayerOrionFeature,
		ICoreBusinessLayerOrionMessage,
		ICoreBusinessLayerOrionServer,
		ICoreBusinessLayerPing,
		ICoreBusinessLayerPoller,
		ICoreBusinessLayerReportScheduler,
		ICoreBusinessLayerSmtpServer,
		ICoreBusinessLayerSnmp,
		ICoreBusinessLayerSnmpV3Credentials,
		ICoreBusinessLayerSyslog,
		ICoreBusinessLayerTechnology,
		ICoreBusinessLayerThreshold,
		ICoreBusinessLayerTimeFrame,
		ICoreBusinessLayerTraceRoute,
		ICoreBusinessLayerUamsClient,
		ICoreBusinessLayerVMWare,
		ICoreBusinessLayerView,
		ICoreBusinessLayerVolume,
		ICoreBusinessLayerWebAdmin,
		ICoreBusinessLayerWebIntegration,
		ICoreBusinessLayerWebResource,
		ICoreBusinessLayerWebsite,
		ICoreBusinessLayerWebsiteInstrumentation,
		ICoreBusinessLayerWindowsServices,
		ICoreBusinessLayerWmi
	{
	}
}
