using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Contract;
using ValteMex.Orion.ActiveDiagnostics.Engine;
using Xunit;
using Results = ValteMex.Orion.ActiveDiagnostics.Contract.Results;

namespace ActiveDiagnostics.Tests
{
    public class EngineTests
    {
        private static readonly string BinPath = Path.GetFullPath(Path.Combine(
            Path.GetDirectoryName(typeof(EngineTests).Assembly.Location), "..", "..", "..", "bin"));

        // Does the part of the programs that start the engine from bin/ (the desktop tool 021 and
        // the Administration service 070 that hosts 069): the engine's default loader scans the
        // folder its domain starts from.
        public class ToolDomain : MarshalByRefObject
        {
            public string[] ListSuites()
            {
                return new DiagnosticLoader().LoadAllDiagnosticSuites()
                    .Select(s => s.RelatedModuleName + "/" + s.DiagnosticSuite.GetType().Name).ToArray();
            }

            // A run of a chosen set of the listed suites (069's run, 021's run of selected suites):
            // the tests that ran, each with its status. A test left out is not handed to the engine,
            // as 021 runs only its ticked tests.
            public string[] RunListedSuites(string[] suiteNames, bool explained = false, string leftOut = null)
            {
                var chosen = new DiagnosticLoader().LoadAllDiagnosticSuites().Where(s => suiteNames.Contains(s.DiagnosticSuite.GetType().Name)).ToList();
                if (leftOut == null) DiagnosticEngine.RunDiagnostics(chosen, new MainPollerContext());
                else new DiagnosticEngine(new MainPollerContext(), new EnvironmentCriteria()).RunDiagnostics(chosen.SelectMany(s => s.DiagnosticNodes).Where(n => n.DiagnosticMethod.Name != leftOut).ToList());
                return chosen.SelectMany(s => s.DiagnosticNodes.Select(n => s.RelatedModuleName + "/" + n.FullNameInternal + " " + n.CurrentStatus + (explained ? ": " + n.Explanation : ""))).ToArray();
            }

            // The tool's self-check (015's SelfCheckSuite, whose UpdateChecker asks 085's Updater), as
            // the engine runs it; 021's update notice makes the same UpdateChecker call.
            public string RunSelfCheck()
            {
                var suite = new DiagnosticLoader().LoadAllDiagnosticSuites().Single(s => s.DiagnosticSuite.GetType().Name == "SelfCheckSuite");
                DiagnosticEngine.RunDiagnostics(new[] { suite }, new MainPollerContext());
                var node = suite.DiagnosticNodes.Single();
                return node.CurrentStatus + ": " + node.Explanation;
            }

            // The status the tool shows for a suite it ran (021's TaskSuiteViewModel.Status).
            public DiagnosticStatus RunSuiteForItsStatus(string suiteName)
            {
                var suite = new DiagnosticLoader().LoadAllDiagnosticSuites().Single(s => s.DiagnosticSuite.GetType().Name == suiteName);
                DiagnosticEngine.RunDiagnostics(new[] { suite }, new MainPollerContext());
                return suite.GetComputedStatus();
            }

            // The tool's run (021 RunSilent): the tests its scenario selects run and are exported
            // (OutcomeViewModel's export); returns the selected tests.
            public string[] RunScenarioAndExport(string jsonFile, string htmlFile)
            {
                var context = new MainPollerContext();
                var selected = new DiagnosticSelector().FilterDiagnosticNodes(new DiagnosticLoader().LoadAllDiagnosticSuites(), context);
                DiagnosticEngine.RunDiagnostics(selected, context);
                DiagnosticEngine.ExportResults(selected, Tuple.Create(jsonFile, htmlFile));
                return selected.SelectMany(s => s.DiagnosticNodes.Select(n => s.RelatedModuleName + "/" + s.DiagnosticSuite.GetType().Name + "." + n.DiagnosticMethod.Name)).ToArray();
            }

            // As 069's service manager creates its proxy: the engine loaded into its own domain for
            // the health-page scenario.
            public string LoadHealthPageScenario()
            {
                try
                {
                    new ContractFactory().CreateForOrionHealthPage(AppDomain.CurrentDomain.BaseDirectory, new Log()).Dispose();
                    return "loaded";
                }
                catch (TargetInvocationException e)
                {
                    return e.InnerException.GetType().Name + ": " + e.InnerException.Message;
                }
            }

            // The topology page's load (DiagnosticContract.LoadSuitesForOrionTopologyDiagnosticsPageScenario)
            // after its context detection, which needs an Orion install and SQL Server: the engine's
            // topology factory (internal) lists the suites of 127 beside it.
            public string[] ListTopologyPageSuites()
            {
                var factory = Activator.CreateInstance(typeof(DiagnosticLoader).Assembly.GetType("ValteMex.Orion.ActiveDiagnostics.Engine.TopologyDiagnosticSuiteFactory"), true);
                var suites = (IEnumerable<object>)factory.GetType().GetMethod("GetDiagnosticSuites").Invoke(factory, null);
                return suites.Select(s => s.GetType().GetProperty("RelatedModuleName").GetValue(s) + "/"
                    + s.GetType().GetProperty("DiagnosticSuite").GetValue(s).GetType().Name).ToArray();
            }
        }

        // What ExecutionContextFactory.GetDefaultContext (the tool's scenario) detects on a main
        // poller with SQL Server; there is no Orion install, SWIS or SQL Server here to detect.
        private class MainPollerContext : ISuiteExecutionContext
        {
            public SuiteExecutionScenario Scenario => SuiteExecutionScenario.Common;
            public SuiteExecutionEngine Engine => SuiteExecutionEngine.Main;
            public SuiteExecutionDatabase Database => SuiteExecutionDatabase.SqlServer;
            public IEnumerable<ModuleInfo> TargetModuleInfo => new ModuleInfo[0];
            public bool IsEocMode => false;
        }

        private class Log : IDiagnosticLog
        {
            public void Debug(object message) { }
            public void DebugFormat(string format, params object[] args) { }
        }

        private static T InToolDomain<T>(Func<ToolDomain, T> call, string configurationFile = null)
        {
            var domain = AppDomain.CreateDomain("tool", null, new AppDomainSetup { ApplicationBase = BinPath, ConfigurationFile = configurationFile });
            try
            {
                var tool = (ToolDomain)domain.CreateInstanceFromAndUnwrap(typeof(ToolDomain).Assembly.Location, typeof(ToolDomain).FullName);
                return call(tool);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void EngineListsTheSuitesOfEverySuitePartInBin()
        {
            var suites = InToolDomain(t => t.ListSuites());

            Assert.Subset(new HashSet<string>(suites), new HashSet<string>
            {
                "Core/AlertsSuite", "DPA/DpaSuite", "NCM/NcmSuite", "NPM/UnDPSuite", "SRM/SrmSuite", "VIM/VmanSuite", "WPM/WpmSuite",
                "ToolsetWeb/ToolsetDiagnosticSuite", "Toolset/ToolsetDiagnosticSuite", "Core/PendingWindowsRebootCheckSuite",
                "Core/LocalesDiagnosticSuite", "Core/CRLDiagnosticSuite", "Core/MessageBusDiagnosticSuite", "Core/PollerAndWebsiteDiagnosticSuite", "OrionLogManager/OlmSuite", "NTA/NtaSuite",
            });
        }

        [Fact]
        public void SuitesThatTheEngineAnd015BothHoldAreListedAndRunOnce()
        {
            var suites = InToolDomain(t => t.ListSuites());
            Assert.Equal(suites.Distinct(), suites);

            // No Orion key in the registry, no SQL connection string provider, no information
            // service here.
            var results = InToolDomain(t => t.RunListedSuites(new[] { "OgsSuite", "NotificationsAndSubscriptionsDiagnosticSuite", "ContainersDiagnosticSuite" }));
            Assert.Equal(new[]
            {
                "Core/ContainersDiagnosticSuite.VerifyContainerMembers Error",
                "Core/NotificationsAndSubscriptionsDiagnosticSuite.CheckFailedSubscriptions Error",
                "Core/NotificationsAndSubscriptionsDiagnosticSuite.CheckOutdatedSubscriptions Error",
                "Core/NotificationsAndSubscriptionsDiagnosticSuite.CheckPendingNotifications Error",
                "Core/OgsSuite.VerifyOgsInstallation Success",
            }, results.OrderBy(n => n, StringComparer.Ordinal));
        }

        // The engine's own suites run as the tool runs a chosen set: each test with its status and explanation.
        private static string[] RunEngineSuite(string suiteName, string leftOut = null)
        {
            Assert.Contains("Core/" + suiteName, InToolDomain(t => t.ListSuites()));
            return InToolDomain(t => t.RunListedSuites(new[] { suiteName }, true, leftOut)).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void TheReportsSuiteReadsAFailedQueryAsNoReportJobsOnBadAccounts()
        {
            // No SQL Server here: the reports DAL logs the query's error and returns no jobs.
            Assert.Equal(new[]
            {
                "Core/ReportsDiagnosticSuite.CheckIfReportJobsExistForExpiredAccounts Success: ReportsJobDisabledAccountSuccessExplanation",
                "Core/ReportsDiagnosticSuite.CheckIfReportJobsExistForNonExistentAccounts Success: ReportsJobNonExistentAccountSuccessExplanation",
            }, RunEngineSuite("ReportsDiagnosticSuite"));
        }

        [Fact]
        public void TheLegacyReportsSuiteReportsItsQuerysFailure()
        {
            Assert.Equal(new[] { "Core/LegacyReportsDiagnosticSuite.DetectLegacyReports Failure: LIBCODE_RB0_10 No connectionstring provider specified." },
                RunEngineSuite("LegacyReportsDiagnosticSuite"));
        }

        [Fact]
        public void TheHighAvailabilitySuitePassesAMachineWithoutHighAvailability()
        {
            // No HighAvailability RunType in the registry: the pools in SQL Server are not read.
            Assert.Equal(new[]
            {
                "Core/HighAvailabilitySuite.CheckIfConsistentIISSettings Success: HA_IISSettings_NoHA",
                "Core/HighAvailabilitySuite.CheckIfExistEnabledPool Success: ",
                "Core/HighAvailabilitySuite.CheckIfPoolMemberTypeHasDuplicatesInDb Success: HA_MainPooler_DuplicatesCheck_Success",
            }, RunEngineSuite("HighAvailabilitySuite"));
        }

        [Fact]
        public void TheIisSuitesFindNoOrionWebsiteOnAMachineWithoutIis()
        {
            Assert.Equal(new[] { "Core/UrlScanDiagnosticSuite.UrlScanConflicts Success: UrlScanNotInstalledSuccessMessage" }, RunEngineSuite("UrlScanDiagnosticSuite"));

            // IIS holds no site and no application pool here: the site checks report the missing
            // site, the web.config checks and the pool check throw, which the engine reports.
            const string noSite = "Error: DiagnosticExceptionErrorMessage The site 'ValteMex NetPerfMon' does not exist.";
            Assert.Equal(new[]
            {
                "Core/IISAuthentication.CheckIpRestrictions Failure: LIBCODE_RB0_34",
                "Core/IISAuthentication.CheckWebsiteBindings Failure: LIBCODE_RB0_34",
                "Core/IISAuthentication.CheckWebsiteCertificates Failure: LIBCODE_RB0_34",
                "Core/IISAuthentication.Web_AnonymousAuthenticationCheck " + noSite,
                "Core/IISAuthentication.Web_FormAuthenticationCheck " + noSite,
                "Core/IISAuthentication.Web_IISDefaultDocumentEnabledCheck " + noSite,
                "Core/IISAuthentication.Web_MaxWorkerProcessesCheck Error: DiagnosticExceptionErrorMessage ValteMex Orion application pool not found!",
                "Core/IISAuthentication.Web_WindowsAuthenticationCheck " + noSite,
            }, RunEngineSuite("IISAuthentication"));
        }

        [Fact]
        public void ThePollersSuiteReportsItsMissingConfigAndNoExhaustedPorts()
        {
            // No PollersDiagnosticSuiteConfig.xml beside the plug-ins and no information service
            // here; the CRL check asks the internet (Windows Update), so it is left out of the run.
            var results = RunEngineSuite("PollersDiagnosticSuite", "VerifyCRLIssues");
            Assert.StartsWith("Core/PollersDiagnosticSuite.CheckElementsLimitations Failure: LIBCODE_RB0_10 ", results[2]);
            Assert.Equal(new[]
            {
                "Core/PollersDiagnosticSuite.CheckConnectionPortsExhaustedByAgents Success: CheckConnectionPortsExhausted_Passed",
                "Core/PollersDiagnosticSuite.CheckConnectionPortsExhaustedByWmiIssues Success: CheckConnectionPortsExhausted_Passed",
                "Core/PollersDiagnosticSuite.CheckLatencyBetweenPollingEngines Failure: LIBCODE_RB0_24 PollersDiagnosticSuite",
                "Core/PollersDiagnosticSuite.CheckPollingCompletion Failure: LIBCODE_RB0_24 PollersDiagnosticSuite",
                "Core/PollersDiagnosticSuite.CheckPollingRate Failure: LIBCODE_RB0_24 PollersDiagnosticSuite",
                "Core/PollersDiagnosticSuite.VerifyCRLIssues None: ",
            }, results.Where((r, i) => i != 2));
        }

        [Fact]
        public void TheAgentSuiteSkipsTheChecksThatNeedTheMessagingServiceItCannotReach()
        {
            // No agent messaging service and no SQL connection string provider here; the web
            // sockets port (17791) is free, which the port check accepts.
            Assert.Equal(new[]
            {
                "Core/AgentInfrastructureDiagnosticsSuite.CheckConnections Error: DiagnosticExceptionErrorMessage No connectionstring provider specified.",
                "Core/AgentInfrastructureDiagnosticsSuite.CheckNumberOfAgentsTest ParentFailed: ",
                "Core/AgentInfrastructureDiagnosticsSuite.CheckPotentialAgentRebootRequirement Error: DiagnosticExceptionErrorMessage No connectionstring provider specified.",
                "Core/AgentInfrastructureDiagnosticsSuite.PingAMS ParentFailed: ",
                "Core/AgentInfrastructureDiagnosticsSuite.StandaloneWebSocketsPort Success: NetworkPortAvailableMessage PortTypeTcp 17791",
                "Core/AgentInfrastructureDiagnosticsSuite.VerifyAgentsVersions ParentFailed: ",
                "Core/AgentInfrastructureDiagnosticsSuite.VerifyMessagingConnection Failure: AgentInfrastructureVerifyMessagingConnectionFailure",
            }, RunEngineSuite("AgentInfrastructureDiagnosticsSuite"));
        }

        [Fact]
        public void TheNetworkPortSuiteFindsNoIisAndNoOrionInstallForItsPorts()
        {
            // No IIS version in the registry, no Orion install path (where the trap and syslog
            // services' configs are) and no SQL connection string provider here; the service
            // checks' outcome is Mono's service controller's, which is not asserted.
            var results = RunEngineSuite("NetworkPortDiagnosticSuite");
            Assert.Subset(new HashSet<string>(results), new HashSet<string>
            {
                "Core/NetworkPortDiagnosticSuite.OrionWebSiteRunning Warning: LibCode_SO0_13",
                "Core/NetworkPortDiagnosticSuite.SnmpTrapsUdpPort Error: DiagnosticExceptionErrorMessage Orion is not installed on local macnhine.",
                "Core/NetworkPortDiagnosticSuite.SyslogUdpPort Error: DiagnosticExceptionErrorMessage Orion is not installed on local macnhine.",
                "Core/NetworkPortDiagnosticSuite.SwisTcpConnections Error: DiagnosticExceptionErrorMessage No connectionstring provider specified.",
            });
        }

        [Fact]
        public void TheLocalSystemSuiteReadsTheRegistryAndProcessesOfAMachineWithoutOrion()
        {
            // No MaxUserPort, failover, FSM or APM entries and no .NET release in the registry, none
            // of the tools running, no SQL connection string provider; the Active Directory check's
            // outcome is Mono's WMI's, which is not asserted.
            Assert.Equal(new[]
            {
                "Core/LocalSystemDiagnosticSuite.CheckAPMInstallation Success: APMAgentInstalled_Success",
                "Core/LocalSystemDiagnosticSuite.CheckMaxPorts Success: CheckMaxPortsValue 5000",
                "Core/LocalSystemDiagnosticSuite.CheckOfficeBitness Success: ",
                "Core/LocalSystemDiagnosticSuite.DotNetFrameworkVersion Failure: DotNetVersionFailure 0.0",
                "Core/LocalSystemDiagnosticSuite.IsFSMInstalled Success: LocalSystemSuite_FSMInstalled_Success",
                "Core/LocalSystemDiagnosticSuite.IsFoEInstalled_V2 Success: LocalSystemSuite_FoEInstalled_Success",
                "Core/LocalSystemDiagnosticSuite.MicrosoftDotNetUpdatesCheck Error: DiagnosticExceptionErrorMessage No connectionstring provider specified.",
                "Core/LocalSystemDiagnosticSuite.RunningProcessesCheck Success: RunningProcessesCheckSuccessMessage",
            }, RunEngineSuite("LocalSystemDiagnosticSuite").Where(r => !r.Contains(".ActiveDirectoryInstalled ")));
        }

        [Fact]
        public void TheEnginesLocalesSuiteIsTheOneListedAndReportsAMachineWithoutOrionAndSqlServer()
        {
            // The engine's copy (with the engines' and agents' time checks) is the one listed. No
            // Orion key in the registry; the SQL Server time zone query fails, read as no time zone.
            var results = RunEngineSuite("LocalesDiagnosticSuite");
            Assert.Subset(new HashSet<string>(results), new HashSet<string>
            {
                "Core/LocalesDiagnosticSuite.Check3rdpartyLanguageInstalled Failure: TestResult_SO0_2",
                "Core/LocalesDiagnosticSuite.CheckDbCollation Error: DiagnosticExceptionErrorMessage No connectionstring provider specified.",
                "Core/LocalesDiagnosticSuite.CheckTimeSettingsForEngines Error: DiagnosticExceptionErrorMessage No connectionstring provider specified.",
                "Core/LocalesDiagnosticSuite.CheckTimeZoneSQLServer Failure: LibCode_SO0_6",
            });
        }

        [Fact]
        public void ASuiteWhoseTestsEndInErrorReadsAsError()
        {
            // Its three checks throw here (no SQL connection string provider), which the engine
            // records as Error; the suite reads as the worst of them.
            Assert.Equal(DiagnosticStatus.Error, InToolDomain(t => t.RunSuiteForItsStatus("NotificationsAndSubscriptionsDiagnosticSuite")));
        }

        [Fact]
        public void TheToolsScenarioSelectsItsTestsWhichRunAndTheirResultsAreExportedAndImportedIntoTheResultModel()
        {
            var json = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            var html = Path.ChangeExtension(json, "html");
            var selected = InToolDomain(t => t.RunScenarioAndExport(json, html));

            // The tests without scenario options in suites without them, and the local-system
            // checks that the tool runs (ToolsExecution); the other tests name options that hold
            // none of the tool's scenario.
            Assert.Equal(new[] { "Core/AntiVirusProductDiagnosticSuite.InstalledAntiVirusProducts", "Core/CRLDiagnosticSuite.IsSsl2Allowed", "Core/LicensingDiagnosticSuite.VerifyLicenseUsage", "Core/LocalSystemDiagnosticSuite.ActiveDirectoryInstalled", "Core/LocalSystemDiagnosticSuite.CheckAPMInstallation", "Core/LocalSystemDiagnosticSuite.CheckOfficeBitness", "Core/LocalSystemDiagnosticSuite.DotNetFrameworkVersion", "Core/LocalSystemDiagnosticSuite.IsFSMInstalled", "Core/LocalSystemDiagnosticSuite.IsFoEInstalled_V2", "Core/LocalSystemDiagnosticSuite.RunningProcessesCheck", "Core/MessageBusDiagnosticSuite.CanConnectToMessageBus", "Core/MessageBusDiagnosticSuite.RabbitMqIsInstalledAndRunning", "Core/NetworkAtlasSuite.CheckLockedMaps", "OrionLogManager/OlmSuite.CheckForLASchemeInOrionDB", "OrionLogManager/OlmSuite.CheckFullTextSearchStatusOfLaDatabase", "SRM/SrmSuite.CheckArraysLicence", "SRM/SrmSuite.LastPollDateCheck", "VIM/VmanSuite.CheckIfVMHostOverProvisioned", "VIM/VmanSuite.VCenterOnVm" },
                selected.OrderBy(n => n, StringComparer.Ordinal));

            // The tool's import reads the exported file back; the results go into the result model (035).
            var imported = new DiagnosticSerializer().Deserialize(json).Select(s => new Results.DiagnosticSuite(s)).ToList();
            Assert.True(File.Exists(html));
            File.Delete(json);
            File.Delete(html);

            var nodes = imported.SelectMany(s => s.DiagnosticNodes).ToDictionary(n => n.DisplayName);
            // No information service here: the SWIS check reports its own failure; no suite config
            // for VMAN; the SQL check throws (no connection string provider), which the engine
            // reports as an error.
            Assert.Equal((int)DiagnosticStatus.Failure, nodes["SrmSuite_LastPollDateCheck"].CurrentStatus);
            Assert.StartsWith("SWISConnectionFailureMessage", nodes["SrmSuite_LastPollDateCheck"].Explanation);
            Assert.Equal("LIBCODE_RB0_24 VmanSuite", nodes["CheckIfVMHostOverProvisioned"].Explanation);
            Assert.Equal((int)DiagnosticStatus.Error, nodes["Vman_vCenterOnVm_TestName"].CurrentStatus);
            Assert.Equal("DiagnosticExceptionErrorMessage No connectionstring provider specified.", nodes["Vman_vCenterOnVm_TestName"].Explanation);
            // 015's checks: no anti-virus among the uninstall entries; no SCHANNEL SSL 2.0 key,
            // which the check reads as SSL 2.0 left enabled.
            Assert.Equal((int)DiagnosticStatus.Success, nodes["AntiVirusProductTestName"].CurrentStatus);
            Assert.Equal((int)DiagnosticStatus.Warning, nodes["CRLDiagnosticSuite_Ssl2Enabled"].CurrentStatus);
            // The message-bus hosts are read from SQL Server (none here), so there is no host to connect to.
            Assert.Equal((int)DiagnosticStatus.Failure, nodes["CanConnectToMessageBus"].CurrentStatus);
            Assert.StartsWith("MessageBusConnectionFailureMessage : System.InvalidOperationException: No message bus host is known.", nodes["CanConnectToMessageBus"].Explanation);
            // A main-engine check (its engine named OrionServer, the engine's copy's MainEngineOnly)
            // reports its SQL failure.
            Assert.Equal((int)DiagnosticStatus.Error, nodes["LIBCODE_MY_06"].CurrentStatus);
            Assert.Equal("No connectionstring provider specified.", nodes["LIBCODE_MY_06"].Explanation);
        }

        [Fact]
        public void TheToolsSelfCheckFindsAnUpdateInTheCatalogServedFrom127001()
        {
            var port = Shared.FreePort.OnLoopback();
            var baseUri = "http://127.0.0.1:" + port + "/";
            var msi = "\"InstallType\": \"Msi\", \"Repository\": \"" + baseUri;
            var current = "{ \"Id\": \"ACTIVEDIAGNOSTICS\", \"IsDefaultBranch\": true, \"Version\": \"2023.2.1.2035\", \"Installers\": [ { " + msi + "2023.2/ActiveDiagnostics.msi\" } ] }";
            var newer = "{ \"Id\": \"ACTIVEDIAGNOSTICS\", \"IsDefaultBranch\": true, \"Version\": \"2024.1.0.100\", \"Installers\": [ { " + msi + "2024.1/ActiveDiagnostics.msi\" } ] }";
            var catalog = "{ \"Version\": 8, \"Catalog\": [ " + current + ", " + newer + " ] }";

            // The tool's settings (its .config's appSettings) point the updater at this machine.
            var config = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config");
            File.WriteAllText(config, "<configuration><appSettings><add key=\"UpdateCatalogVersionUri\" value=\"" + baseUri + "version\" /><add key=\"UpdateCatalogUri\" value=\"" + baseUri + "catalog.gz\" /></appSettings></configuration>");
            var listener = new HttpListener();
            listener.Prefixes.Add(baseUri);
            listener.Start();
            var serving = Task.Run(() =>
            {
                while (true)
                {
                    HttpListenerContext request;
                    try { request = listener.GetContext(); } catch (Exception) { return; }
                    var body = Encoding.UTF8.GetBytes(request.Request.Url.AbsolutePath == "/version" ? "{ \"Version\": 8 }" : catalog);
                    using (var response = request.Response.OutputStream)
                    {
                        if (request.Request.Url.AbsolutePath == "/catalog.gz")
                        {
                            using (var gzip = new GZipStream(response, CompressionMode.Compress)) gzip.Write(body, 0, body.Length);
                        }
                        else
                        {
                            response.Write(body, 0, body.Length);
                        }
                    }
                }
            });
            try
            {
                Assert.Equal("Warning: AD_SelfCheck_AutoUpdate_UpdateAvailableExplanation " + baseUri + "2024.1/ActiveDiagnostics.msi",
                    InToolDomain(t => t.RunSelfCheck(), config));

                // The catalog's newest installer is the tool's own version (its file version).
                catalog = "{ \"Version\": 8, \"Catalog\": [ " + current + " ] }";
                Assert.Equal("Success: AD_SelfCheck_AutoUpdate_UpToDateExplanation", InToolDomain(t => t.RunSelfCheck(), config));
            }
            finally
            {
                listener.Close();
                serving.Wait();
                File.Delete(config);
            }
        }

        [Fact]
        public void TheTopologyPageFindsTheTopologySuitesOf127InBin()
        {
            Assert.Equal(new[] { "Core/CdpSuite", "Core/InterfacesSuite", "Core/LayersSuite", "Core/LldpSuite" },
                InToolDomain(t => t.ListTopologyPageSuites()).OrderBy(n => n, StringComparer.Ordinal));
        }

        [Fact]
        public void ContractFactoryLoadsTheEngineFromBinAndItsContextDetectionRefusesAMachineWithoutAnOrionInstall()
        {
            // The health-page load first detects the install type, which this machine lacks.
            Assert.Equal("InvalidOperationException: Unknown execution engine 'Unknown' detected!", InToolDomain(t => t.LoadHealthPageScenario()));
        }

        [Fact]
        public void WebsitePortCheck_PassesOverASiteWithoutWebBinding_AndFindsTheSiteOnTheSamePort()
        {
            // A site with only non-web bindings (e.g. FTP) is listed with no address and port 0.
            var orion = new ValteMex.Orion.ActiveDiagnostics.Core.NetworkPorts.Website { Name = "Orion", Address = "0.0.0.0", Port = 80, Status = ValteMex.Orion.ActiveDiagnostics.Core.NetworkPorts.ServerState.Started };
            var sites = new List<ValteMex.Orion.ActiveDiagnostics.Core.NetworkPorts.Website>
            {
                new ValteMex.Orion.ActiveDiagnostics.Core.NetworkPorts.Website { Name = "FtpOnly", Status = ValteMex.Orion.ActiveDiagnostics.Core.NetworkPorts.ServerState.Started },
                orion,
                new ValteMex.Orion.ActiveDiagnostics.Core.NetworkPorts.Website { Name = "Default Web Site", Address = "0.0.0.0", Port = 80, Status = ValteMex.Orion.ActiveDiagnostics.Core.NetworkPorts.ServerState.Started }
            };

            Assert.Equal("Default Web Site", ValteMex.Orion.ActiveDiagnostics.Core.NetworkPorts.WebSitePortHelper.DuplicationCheck(10, orion, sites));
        }
    }
}
