/*
 * Registers the module's shared services in a Castle Windsor container, mapping each interface to
 * its implementation. Components use Windsor's default singleton lifestyle, so one
 * ColumnStoreConnectionFactory is shared across all callers. The one exception is
 * ICancellableTask, which is transient.
 */
using System.Diagnostics.CodeAnalysis;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ValteMex.Netflow.Common.FlowStorage;
using ValteMex.Netflow.Common.IPGroupSynchronization;
using ValteMex.Netflow.Common.IPGroupSynchronization.DAL;
using ValteMex.Netflow.Common.IPGroupSynchronization.ExternalSynchronizers;
using ValteMex.Netflow.Common.IPGroupSynchronization.NetFlowIPGroupManagers;
using ValteMex.Netflow.Common.Interfaces;
using ValteMex.Netflow.Common.Notifications;
using ValteMex.Netflow.Contracts.FlowStorage;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Netflow.Common.Tasks;

namespace ValteMex.Netflow.Common.Installers
{
    [ExcludeFromCodeCoverage]
    public class CommonInstaller : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            // LocalNetflowProbeConfigStorage gets its IEngineDAL and IOrionServerDAL through
            // ServiceOverride keys that match the Named registrations near the end. This ties it
            // to those two implementations even if other components for the same interfaces exist
            // in the container, so renaming either key means changing both places. Registration
            // order inside this call does not matter, because dependencies are resolved when
            // components are requested. ICancellableTask is transient, so each resolve returns a
            // new CancellableTask.
            container.Register(
                Component.For<IRequiredVersionInfo>().ImplementedBy<RequiredVersionInfo>(),
                Component.For<IFlowStorageTimeoutSettings>().ImplementedBy<FlowStorageTimeoutSettings>(),
                Component.For<ITimeProvider>().ImplementedBy<TimeProvider>(),
                Component.For<IWebSecurityHelper>().ImplementedBy<WebSecurityHelper>(),
                Component.For<INodeHelper>().ImplementedBy<NodeHelper>(),
                Component.For<IInterfaceHelper>().ImplementedBy<InterfaceHelper>(),
                Component.For<IFlowStorageConnectionStringProvider>().ImplementedBy<FlowStorageConnectionStringProvider>(),
                Component.For<IColumnStoreConnectionFactory>().ImplementedBy<ColumnStoreConnectionFactory>(),
                Component.For<IFlowStorageController>().ImplementedBy<FlowStorageController>(),
                Component.For<IGlobalSettingsDAL>().ImplementedBy<GlobalSettingsDAL>(), 
                Component.For<IGlobalSettingsDALCached>().ImplementedBy<GlobalSettingsDALCached>(),
                Component.For<IColumnStorePartitionsDAL>().ImplementedBy<ColumnStorePartitionsDAL>(),
                Component.For<INetflowNotificator>().ImplementedBy<NetflowNotificator>(),
                Component.For<ILocalNetflowProbeConfigStorage>()
                    .ImplementedBy<LocalNetflowProbeConfigStorage>()
                    .DependsOn(
                        ServiceOverride.ForKey<IEngineDAL>().Eq("Nta_IEngineDAL"),
                        ServiceOverride.ForKey<IOrionServerDAL>().Eq("Nta_IOrionServerDAL")),
                Component.For<IHostNameProvider>().ImplementedBy<HostNameProvider>(),
                Component.For<IApplicationCollisionsDal>().ImplementedBy<ApplicationCollisionsDal>(),
                Component.For<IIPGroupSynchronizationManager>().ImplementedBy<IPGroupSynchronizationManager>(),
                Component.For<INetFlowIPGroupDal>().ImplementedBy<NetFlowSwisIPGroupDal>(),
                Component.For<IIPGroupRelationsDal>().ImplementedBy<IPGroupRelationsDal>(),
                Component.For<ISynchronizationRequestsStore>().ImplementedBy<SynchronizationRequestsStore>(),
                Component.For<IDelayedIpGroupSynchronizationTimer>().ImplementedBy<DelayedIpGroupSynchronizationTimer>(),
                Component.For<IIPGroupsSynchronizationSettings>().ImplementedBy<IPGroupsSynchronizationSettings>(),
                Component.For<IIpGroupSynchronizationRunner>().ImplementedBy<IpGroupSynchronizationRunner>(),
                Component.For<IOrionModulesInfoProvider>().ImplementedBy<OrionModulesInfoSwisProvider>(),
                Component.For<IIPGroupsAndAppsFlagsUpdater>().ImplementedBy<IPGroupsAndAppsFlagsUpdater>(),
                Component.For<IIpamGroupsProvider>().ImplementedBy<IpamGroupsProvider>(),
                Component.For<IIpamSynchronizationEventPublisher>().ImplementedBy<IpamSynchronizationEventPublisher>(),
                Component.For<IIpamGroupsSynchronizer>().ImplementedBy<IpamGroupsSynchronizer>(),
                Component.For<IOrionServerDAL>().ImplementedBy<OrionServerDAL>().Named("Nta_IOrionServerDAL"),
                Component.For<IEngineDAL>().ImplementedBy<EngineDAL>().Named("Nta_IEngineDAL"),
                Component.For<ICancellableTask>().ImplementedBy<CancellableTask>().LifestyleTransient()
            );
        }
    }
}
