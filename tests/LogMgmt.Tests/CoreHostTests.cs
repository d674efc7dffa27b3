using System.ComponentModel.Composition.Hosting;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Castle.Windsor;
using ValteMex.Data;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Catalogs;
using ValteMex.Orion.Core.Common.Interfaces;
using ValteMex.Orion.Core.Common.MacroParsing;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.Core.Models.MacroParsing;
using ValteMex.Orion.LogMgmt.BusinessLayerProxy;
using ValteMex.Orion.LogMgmt.BusinessLayerProxy.Licensing;
using ValteMex.Orion.LogMgmt.Common.Utility;
using Xunit;

namespace LogMgmt.Tests
{
    /// <summary>
    /// Named by the SWConnectionStringProvider setting in App.config: a SQL Server address on this
    /// machine where nothing listens.
    /// </summary>
    public class UnreachableSqlServer : IConnectionStringProvider
    {
        public string ConnectionString { get; set; } = "Data Source=127.0.0.1,1;Initial Catalog=ValteMex;User ID=sa;Password=secret;Connect Timeout=1";
    }

    // The monitoring core that loads these parts is not in the tree: each test does its part (the
    // Windsor installer, 122's MEF loader over Plugins/*.plugins (062's and 122's own), 122's macro parser) and no more.
    public class CoreHostTests
    {
        [Fact]
        public void BusinessLayerProxyFactoryLooksUpItsEngineBeforeTheServiceDirectory()
        {
            var container = new WindsorContainer();
            ValteMex.Orion.LogMgmt.BusinessLayerProxy.Ioc.Installer.Install(container);

            var factory = container.Resolve<ILogMgmtBusinessLayerProxyFactory>();
            Assert.Same(LogMgmtBusinessLayerProxyFactory.Instance, factory);

            // The service directory query names the engine read from the Engines table; with no
            // database here the factory stops there, and so do the licence questions behind it.
            Assert.Throws<SqlException>(() => factory.Create());
            Assert.Throws<SqlException>(() => container.Resolve<ILicenseInfo>().GetMaxElementCount());
        }

        [Fact]
        public void LogManagementSettingsServeEverySettingsInterfaceOverTheSharedFallback()
        {
            var container = new WindsorContainer();
            ValteMex.Orion.LogMgmt.Contract.IoC.Installer.Install(container);
            ValteMex.Orion.LogMgmt.Shared.IoC.Installer.Install(container);
            ValteMex.Orion.LogMgmt.BusinessLayerProxy.Ioc.Installer.Install(container);
            ValteMex.Orion.LogMgmt.Common.Ioc.Installer.Install(container);

            var settings = container.Resolve<ICommonSettings>();
            Assert.Same(settings, container.Resolve<ValteMex.Orion.LogMgmt.Shared.Utility.ISharedSettings>());
            Assert.Equal(System.TimeSpan.FromMinutes(1), settings.CheckLicenseInterval);
        }

        [Fact]
        public void CoreMacroParserExpandsTheLogAlertMacrosOfThePlugIn()
        {
            var context = new MacroContext();
            context.Contexts.Add(new AlertingContext { AlertName = "Interface flapping" });
            context.Contexts.Add(new SwisEntityContext
            {
                EntityType = "Orion.Nodes",
                EntityProperties = new Dictionary<string, object>
                {
                    { "OLMAlertMessage.EventMessage", "Link down on Gi0/1" },
                    { "OLMAlertMessage.HitCount", 3 }
                }
            });
            var parser = new MacroParser(MEFMacroParserPluginsProvider.Instance, MEFDataFormatterProvider.Instance, SwisConnectionProxyPool.GetSystemCreator()) { Context = context };

            // The core's own plug-ins, named by its Core.plugins beside LogMgmt.plugins, expand in the same message.
            Assert.Equal("Interface flapping: Link down on Gi0/1 (3 hits)",
                parser.ParseMacros("${N=Alerting;M=AlertName}: ${N=OLM.AlertingMacros;M=OLMAlertMessage.EventMessage} (${N=OLM.AlertingMacros;M=OLMAlertMessage.HitCount} hits)"));
            // A macro that the entity does not carry stays as written.
            Assert.Equal("${N=OLM.AlertingMacros;M=OLMAlertMessage.VbData1}", parser.ParseMacros("${N=OLM.AlertingMacros;M=OLMAlertMessage.VbData1}"));
            // The plug-in lists its macros for a node (the parser's GetMacros also asks the core's group plug-in, which reads the SWIS schema).
            Assert.Contains(parser.AvailableMacroParserPlugins.Single(p => p.PluginID == "OLM.AlertingMacros").GetAvailableMacroVariables(context), m => m.ID == "OLMAlertMessage.Community");
        }

        [Fact]
        public void CoreLoaderFindsTheModuleLicenceFilter()
        {
            using (var container = new CompositionContainer(MEFPluginsLoader.Instance.GetCatalogForArea("MacroParsing")))
            {
                var filters = new ModuleLicenseFilterService(container.GetExportedValues<IModuleLicenseFilter>());

                Assert.Contains("LM", filters.GetEvalModules());
                Assert.Equal(new[] { "SAM", "NPM", "VM", "NCM", "UDT" }, filters.GetRelatedModules("lm"));
            }
        }
    }
}
