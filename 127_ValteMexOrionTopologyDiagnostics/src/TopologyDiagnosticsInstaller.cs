/*
 * Registers the shared services and the four diagnostic suites with the Windsor container. An
 * IServiceProvider wrapping the container is registered so the CDP suite can build case classes
 * through it, and each suite is registered against the common DiagnosticSuite service so all of
 * them resolve under one type.
 */
using System;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.TopologyDiagnostics.CalculationConfiguration;
using ValteMex.Orion.TopologyDiagnostics.Dals;
using ValteMex.Orion.TopologyDiagnostics.Suites;

[assembly: DiagnosticPlugin("Core")]

namespace ValteMex.Orion.TopologyDiagnostics;

public sealed class TopologyDiagnosticsInstaller : IWindsorInstaller
{
    public void Install(IWindsorContainer container, IConfigurationStore store)
    {
        container.Register(
            Component.For<IServiceProvider>().Instance(new WindsorServiceProvider(container))
        );
        container.RegisterSingleton<ISettingsDAL, SettingsDAL>();
        container.RegisterSingleton<ITopologyDiagnosticsDal, TopologyDiagnosticsDal>();
        container.RegisterSingleton<ICalculationConfigurationProvider, CalculationConfigurationProvider>();
        RegisterSuite<CdpSuite>(container);
        RegisterSuite<LldpSuite>(container);
        RegisterSuite<InterfacesSuite>(container);
        RegisterSuite<LayersSuite>(container);
    }

    /// <summary>
    /// No lifestyle is given here, so Windsor's default applies, unlike the explicit singletons
    /// above.
    /// </summary>
    private static void RegisterSuite<TSuite>(IWindsorContainer container) where TSuite : DiagnosticSuite
    {
        container.Register(Component.For<DiagnosticSuite>().ImplementedBy<TSuite>());
    }
}
