/*
 * Holds a fixed set of diagnostic suite instances and reports them as DiagnosticSuiteInfo entries
 * tagged with a module name. The module name comes from the DiagnosticPluginAttribute on each
 * suite's assembly. The instances are created once per factory and reused by every call, and the
 * array order becomes the report order. Suites whose assembly lacks the attribute are left out,
 * and suites tagged ToolsetWeb are reported a second time under Toolset.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Alerts;
using ValteMex.Orion.ActiveDiagnostics.Engine.Suites;
using ValteMex.Orion.ActiveDiagnostics.Engine.Suites.Agent;
using ValteMex.Orion.ActiveDiagnostics.Engine.Suites.HighAvailability;
using ValteMex.Orion.ActiveDiagnostics.Engine.Suites.LegacyReports;
using ValteMex.Orion.ActiveDiagnostics.Engine.Suites.Licensing;
using ValteMex.Orion.ActiveDiagnostics.Engine.Suites.OGS;
using ValteMex.Orion.ActiveDiagnostics.Engine.Suites.Pollers;
using ValteMex.Orion.ActiveDiagnostics.Engine.Suites.Reports;
using ValteMex.Orion.ActiveDiagnostics.Engine.Suites.SelfCheck;
using ValteMex.Orion.ActiveDiagnostics.Engine.Suites.ValteMexCertificates;
using ValteMex.Orion.ActiveDiagnostics.Engine.Suites.Web;
using ValteMex.Orion.ActiveDiagnostics.OLM;
using ValteMex.Orion.ActiveDiagnostics.SAM;
using ValteMex.Orion.ActiveDiagnostics.SRM;
using ValteMex.Orion.ActiveDiagnostics.VMAN;
using ValteMex.Orion.ActiveDiagnostics.ToolsetWeb;
using ValteMex.Orion.ActiveDiagnostics.DPA;
using ValteMex.Orion.ActiveDiagnostics.NCM;
using ValteMex.Orion.ActiveDiagnostics.NPM;

using DiagnosticSuiteAttribute = ValteMex.Orion.ActiveDiagnostics.Common.DiagnosticSuiteAttribute;
using DatabaseConnectionDiagnosticSuite = ValteMex.Orion.ActiveDiagnostics.Engine.Suites.DatabaseConnection.DatabaseConnectionDiagnosticSuite;
using ValteMex.Orion.ActiveDiagnostics.NTA;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    class DiagnosticSuiteFactory : IDiagnosticSuiteFactory
    {
        /// <summary>
        /// Built when the factory is constructed; every GetDiagnosticSuites call wraps these same
        /// instances, so any state a suite keeps is shared across results.
        /// </summary>
        private readonly IList<DiagnosticSuite> diagnosticSuites = new DiagnosticSuite[]
        {
            new AlertsSuite(),
            new ContainersDiagnosticSuite(),
            new CRLDiagnosticSuite(),
            new DiscoveryProfilesDiagnosticSuite(),
            new DiskSpaceDiagnosticSuite(),
            new GroupPolicyDiagnosticSuite(),
            new HostNameDiagnosticSuite(),
            new LocalesDiagnosticSuite(),
            new LocalSystemDiagnosticSuite(),
            new MessageBusDiagnosticSuite(),
            new NetworkAtlasSuite(),
            new NetworkPortDiagnosticSuite(),
            new NotificationsAndSubscriptionsDiagnosticSuite(),
            new PendingWindowsRebootCheckSuite(),
            new PollerAndWebsiteDiagnosticSuite(),
            new SNMPCredentialsDiagnosticSuite(),
            new SWISDiagnosticSuite(),
            new TopologyDiagnosticSuite(),
            new UrlScanDiagnosticSuite(),
            new WindowsUpdatesDiagnosticSuite(),
            new WMIDiagnosticSuite(),

            new IISAuthentication(),
            new CheckOrionCertificates(),            
            new SelfCheckSuite(),
            new ReportsDiagnosticSuite(),
            new PollersDiagnosticSuite(),

            new OgsSuite(),
            new LicensingDiagnosticSuite(),
            new LegacyReportsDiagnosticSuite(),
            new HighAvailabilitySuite(),
            new DatabaseConnectionDiagnosticSuite(),
            new AgentInfrastructureDiagnosticsSuite(),

            new DpaSuite(),
            new ToolsetDiagnosticSuite(),
            new NcmSuite(),
            new UnDPSuite(),
            new OlmSuite(),
            new SamSuite(),
            new SrmSuite(),
            new VmanSuite(),
            new NtaSuite(),
        };

        /// <summary>
        /// Builds a new list on each call, but the suite objects inside it are not recreated.
        /// </summary>
        public IList<DiagnosticSuiteInfo> GetDiagnosticSuites()
        {
            var suitesInfo = new List<DiagnosticSuiteInfo>();
            foreach (var diagnosticSuite in diagnosticSuites)
            {
                // The attribute is read from the assembly, not the suite type, so all suites from
                // one assembly share a module name.
                var attribute = diagnosticSuite.GetType().Assembly.GetCustomAttributes(typeof(DiagnosticPluginAttribute), false).
                    FirstOrDefault() as DiagnosticPluginAttribute;
                if (attribute != null)
                {
                    suitesInfo.Add(new DiagnosticSuiteInfo(diagnosticSuite, attribute.ModuleName));
                    // Case-sensitive match. Example: a suite from an assembly tagged ToolsetWeb
                    // yields two entries, (suite, "ToolsetWeb") and (suite, "Toolset"), both
                    // holding the same instance.
                    if (attribute.ModuleName == "ToolsetWeb")
                    {
                        suitesInfo.Add(new DiagnosticSuiteInfo(diagnosticSuite, "Toolset"));
                    }
                }
            }

            return suitesInfo;
        }
    }
}
