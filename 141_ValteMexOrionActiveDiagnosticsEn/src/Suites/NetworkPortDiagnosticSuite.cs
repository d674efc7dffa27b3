/*
 * Runs network checks for an Orion engine. It checks that the SNMP trap, syslog, SWIS and website
 * ports belong to an expected owner name, that the main website is running in IIS, and that
 * engines can open TCP connections to each other's business layer port. Most port checks follow
 * one sequence: read the Windows service state as a nullable bool, fail when it is null, warn when
 * it is false, and only then pass the port to the shared NetworkPortInspector with Success and
 * Failure as callbacks. UDP ports come from NetworkPortInspector.GetPort, given the service
 * executable's path, a setting name and the standard port number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;

using JetBrains.Annotations;

using Microsoft.Win32;

using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Core.NetworkPorts;
using ValteMex.Orion.ActiveDiagnostics.Strings;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites
{
    [DiagnosticSuite(typeof(Resources), nameof(Resources.LIBCODE_PS0_54))]
    public class NetworkPortDiagnosticSuite : DiagnosticSuite
    {
        /// <summary>
        /// Both helpers are created once in the constructor and shared by every diagnostic method
        /// of this suite instance.
        /// </summary>
        private readonly NetworkPortInspector networkPortInspector;
        private readonly WindowsServiceHelper serviceHelper;

        public NetworkPortDiagnosticSuite()
        {
            this.networkPortInspector = new NetworkPortInspector();
            this.serviceHelper = new WindowsServiceHelper();
        }

        /// <summary>
        /// Checks that the network port is available for use.
        /// </summary>
        [Diagnostic(
            typeof(Resources),
            nameof(Resources.LIBCODE_PS0_56),
            Priority = 1,
            ExecutionOptions = SuiteExecutionScenarioOptions.Server | SuiteExecutionScenarioOptions.Console | SuiteExecutionScenarioOptions.UI,
            EngineOptions =
                SuiteExecutionEngineOptions.AdditionalPollerNoApolloServices,
            IsEocModeApplicable = false
        )]
        [UsedImplicitly]
        public IDiagnosticResult SnmpTrapsUdpPort()
        {
            // The port is read before the service state so that the stopped-service warning can
            // report it.
            int snmpTrapsUdpPort = this.GetTrapPort();

            bool? isTrapServiceRunning =
                this.serviceHelper.IsWindowsServiceRunning(@"ValteMexTrapService");

            // IsWindowsServiceRunning is tri-state: null is reported as a Failure with the
            // service-not-found message, while false (service stopped) only yields a Warning
            // naming the port.
            if (isTrapServiceRunning == null)
            {
                return Failure(Resources.NetworkPortServiceNotFoundMessage, @"ValteMexTrapService", Environment.MachineName);
            }

            if (this.serviceHelper.IsWindowsServiceRunning(@"ValteMexTrapService") == false)
            {
                return Warning(Resources.NetworkPortServiceNotRunningWarningMessage,
                    Resources.ValteMexTrapService, Resources.PortTypeUdp, snmpTrapsUdpPort);
            }
            // Where other checks pass Failure, this one passes a lambda that ignores the
            // explanation and arguments and checks the same port again against the LogMgmt trap
            // service name, so a port held under either name can pass and the second check's
            // result is returned.
            return networkPortInspector.CheckUdpPort(
                snmpTrapsUdpPort,
            // in the lucky case where the diag is run on the main orion server,
            // we can simply check whether the service is present
                @"SWTrapService",
                true,
                Success,
                (explanation, args) =>
                        networkPortInspector.CheckUdpPort(
                            snmpTrapsUdpPort,
                            "ValteMex.Orion.LogMgmt.TrapService",
                            true,
                            Success,
                            Failure));
        }

        [Diagnostic(typeof(Resources), nameof(Resources.LIBCODE_PS0_57),
            Priority = 1,
            ExecutionOptions = SuiteExecutionScenarioOptions.Server | SuiteExecutionScenarioOptions.Console | SuiteExecutionScenarioOptions.UI)]
        [UsedImplicitly]
        public IDiagnosticResult SwisTcpPort()
        {
            bool? isSWIServiceRunning =
                this.serviceHelper.IsWindowsServiceRunning(@"SWInfoServiceSvcV3");

            if (isSWIServiceRunning == null)
            {
                return Failure(Resources.NetworkPortServiceNotFoundMessage, @"SWInfoServiceSvcV3", Environment.MachineName);
            }

            // The SWIS port number is a literal both in this warning and in the check below, so
            // changing the port means changing both places.
            if (this.serviceHelper.IsWindowsServiceRunning(@"SWInfoServiceSvcV3") == false)
            {
                return Warning(Resources.NetworkPortSwisServicesNotRunningWarningMessage,
                    Resources.PortTypeTcp, 17777);
            }
            // For this port the expected owner name is SMSvcHost, while the SSL port below expects
            // System.
            return networkPortInspector.CheckTcpPort(
                17777,
                @"SMSvcHost",
                true,
                Success,
                Failure);
        }

        [Diagnostic(typeof(Resources), nameof(Resources.LIBCODE_PS0_58),
            Priority = 1,
            ExecutionOptions = SuiteExecutionScenarioOptions.Server | SuiteExecutionScenarioOptions.Console | SuiteExecutionScenarioOptions.UI)]
        [UsedImplicitly]
        public IDiagnosticResult SwisSslTcpPort()
        {
            bool? isSWIServiceRunning =
                this.serviceHelper.IsWindowsServiceRunning(@"SWInfoServiceSvcV3");

            if (isSWIServiceRunning == null)
            {
                return Failure(Resources.NetworkPortServiceNotFoundMessage, @"SWInfoServiceSvcV3", Environment.MachineName);
            }

            if (this.serviceHelper.IsWindowsServiceRunning(@"SWInfoServiceSvcV3") == false)
            {
                return Warning(Resources.NetworkPortSwisServicesNotRunningWarningMessage,
                    Resources.PortTypeTcp, 17778);
            }
            // Same sequence as SwisTcpPort, with a different literal port and System as the
            // expected owner.
            return networkPortInspector.CheckTcpPort(
                17778,
                @"System",
                true,
                Success,
                Failure);
        }

        [Diagnostic(
            typeof(Resources),
            nameof(Resources.LIBCODE_PS0_59),
            Priority = 1,
            ExecutionOptions = SuiteExecutionScenarioOptions.Server | SuiteExecutionScenarioOptions.Console | SuiteExecutionScenarioOptions.UI,
            EngineOptions =
                SuiteExecutionEngineOptions.AdditionalPollerNoApolloServices,
            IsEocModeApplicable = false
        )]
        [UsedImplicitly]
        public IDiagnosticResult SyslogUdpPort()
        {
            int syslogUdpPort = this.GetSysLogPort();

            bool? isSyslogServiceRunning =
                this.serviceHelper.IsWindowsServiceRunning(@"ValtemexSyslogService");

            if (isSyslogServiceRunning == null)
            {
                return Failure(Resources.NetworkPortServiceNotFoundMessage, @"ValtemexSyslogService", Environment.MachineName);
            }

            if (this.serviceHelper.IsWindowsServiceRunning(@"ValtemexSyslogService") == false)
            {
                return Warning(Resources.NetworkPortServiceNotRunningWarningMessage,
                    Resources.ValteMexSyslogService, Resources.PortTypeUdp, syslogUdpPort);
            }
            // As with the trap port, the lambda in the failure slot checks the port a second time
            // against the LogMgmt syslog service name.
            return networkPortInspector.CheckUdpPort(
                syslogUdpPort,
                // in the lucky case where the diag is run on the main orion server,
                // we can simply check whether the service is present
                @"SyslogService",
                true,
                Success,
                (explanation, args) => networkPortInspector.CheckUdpPort(
                    syslogUdpPort,
                    "ValteMex.Orion.LogMgmt.SyslogService",
                    true,
                    Success,
                    Failure));
        }

        [Diagnostic(typeof(Resources), nameof(Resources.LibCode_SO0_14),
            Priority = 1,
            ExecutionOptions = SuiteExecutionScenarioOptions.Server | SuiteExecutionScenarioOptions.Console | SuiteExecutionScenarioOptions.UI,
            EngineOptions = SuiteExecutionEngineOptions.Primary | SuiteExecutionEngineOptions.HighAvailabilityStandby,
            EstimatedDuration = 2000
            )]
        [UsedImplicitly]
        public IDiagnosticResult OrionWebSiteRunning()
        {
            // On an additional poller the website check is skipped with a Warning, not a Success.
            if (EngineHelper.IsAdditionalPoller())
            {
                return Warning(Resources.LibCode_SO0_12);
            }

            int iisVersion = WebSitePortHelper.GetIisVersion();
            // -1 is the only value treated as IIS not found; any other version number is passed on
            // to GetWebSitesList unchanged.
            if (iisVersion == -1)
            {
                return Warning(Resources.LibCode_SO0_13);
            }

            List<Website> websites = WebSitePortHelper.GetWebSitesList(iisVersion);
            // Only the first site whose name matches case-insensitively decides the result; later
            // sites with the same name are never looked at.
            foreach (Website website in websites)
            {
                if (website.Name.Equals("ValteMex NetPerfMon", StringComparison.OrdinalIgnoreCase))
                {
                    // A site that is still starting counts as running.
                    if (website.Status == ServerState.Started || website.Status == ServerState.Starting)
                    {
                        return Success(Resources.LibCode_SO0_10, website.Status);
                    }
                    
                    // The duplication check runs only for a site that is neither started nor
                    // starting. Example: a stopped site for which DuplicationCheck returns a
                    // non-empty string is a Failure quoting that string, while a stopped site with
                    // an empty result only warns with its status.
                    var duplicated = WebSitePortHelper.DuplicationCheck(iisVersion, website, websites);
                    if (!string.IsNullOrEmpty(duplicated))
                    {
                        return Failure(Resources.LibCode_SO0_15, duplicated);
                    }
                    
                    return Warning(Resources.LibCode_SO0_10, website.Status);
                }
            }

            // No site with that name in the list is a Warning.
            return Warning(Resources.LibCode_SO0_11);
        }

        [Diagnostic(typeof(Resources), nameof(Resources.LIBCODE_PS0_60),
            Priority = 1,
            ExecutionOptions = SuiteExecutionScenarioOptions.Server | SuiteExecutionScenarioOptions.Console | SuiteExecutionScenarioOptions.UI,
            EngineOptions = SuiteExecutionEngineOptions.Primary | SuiteExecutionEngineOptions.HighAvailabilityStandby,
            EstimatedDuration = 2000
            )]
        [UsedImplicitly]
        public IDiagnosticResult OrionWebSiteTcpPorts()
        {
            if (EngineHelper.IsAdditionalPoller())
            {
                return Warning(Resources.NetworkPortWebSiteNotApplicableAdditionalPollerMessage);
            }

            string machineName = Environment.MachineName;
            // A missing website record gives a Warning before the IIS service state is read at
            // all.
            int? websitePort = GetWebSitePort(machineName);
            if (websitePort == null)
            {
                return Warning(Resources.NetworkPortWebSiteRecordNotFoundWarningMessage,
                    machineName);
            }

            bool? isIisServiceRunning =
                this.serviceHelper.IsWindowsServiceRunning(@"W3SVC");

            if (isIisServiceRunning == null)
            {
                return Failure(Resources.NetworkPortServiceNotFoundMessage, @"W3SVC", machineName);
            }

            if (this.serviceHelper.IsWindowsServiceRunning(@"W3SVC") == false)
            {
                return Warning(Resources.NetworkPortServiceNotRunningWarningMessage,
                     Resources.WorldWideWebPublishingService, Resources.PortTypeTcp, websitePort.Value);
            }

            // The website port is expected to be owned by System, the same owner as the SWIS SSL
            // port.
            return this.networkPortInspector.CheckTcpPort(websitePort.Value, @"System", true, Success, Failure);
        }

        [Diagnostic(typeof(Resources), nameof(Resources.LIBCODE_PS0_121),
            Priority = 1,
            ExecutionOptions = SuiteExecutionScenarioOptions.Server | SuiteExecutionScenarioOptions.Console | SuiteExecutionScenarioOptions.UI,
            DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck")]
        [UsedImplicitly]
        public IDiagnosticResult SwisTcpConnections()
        {
            // On an additional poller only the connection to the primary engine is tested; on the
            // primary, every additional engine is tested.
            if (EngineHelper.IsAdditionalPoller())
            {
                return CheckSwisTcpConnectionToPrimaryEngine();
            }

            IList<EngineInfo> additionalEngines = EngineHelper.GetAdditionalEngines().ToList();

            // With no additional engines there is nothing to connect to, and that is reported as
            // Success.
            if (additionalEngines.Count == 0)
            {
                return Success(Resources.NetworkPortNoAdditionalEnginesSuccessMessage);
            }

            List<string> results = new List<string>();
            // One failed connection turns the whole result into a Failure, but the loop still
            // tries every engine, so the message covers all of them.
            bool isTcpSuccess = true;

            foreach (EngineInfo additionalEngine in additionalEngines)
            {
                // Each engine gets its own TcpClient, disposed after its attempt, so every
                // connection starts from a fresh socket.
                using (TcpClient tcpClient = new TcpClient())
                {
                    try
                    {
                        tcpClient.Connect(additionalEngine.ServerName, additionalEngine.BusinessLayerPort);
                        results.Add(string.Format(Resources.NetworkPortSwisTcpConnectAdditionalEngineSuccessMessage, additionalEngine.ServerName, additionalEngine.BusinessLayerPort));
                    }
                    catch (SocketException ex)
                    {
                        // Only SocketException is caught; any other exception leaves the loop and
                        // propagates out of the diagnostic.
                        isTcpSuccess = false;
                        results.Add(string.Format(Resources.NetworkPortSwisTcpConnectAdditionalEngineFailureMessage, additionalEngine.ServerName, additionalEngine.BusinessLayerPort, ex.Message));
                    }
                }
            }

            // Example: with engine A reachable and engine B refusing, the result is a Failure
            // whose message holds a success line for A and a failure line for B, in engine order.
            string resultMessage = string.Join(Environment.NewLine, results);
            return isTcpSuccess ? Success(resultMessage) : Failure(resultMessage);
        }

        /// <summary>
        /// Opens a single TCP connection to the primary engine's business layer port; a
        /// SocketException becomes a Failure that carries the socket error message.
        /// </summary>
        private IDiagnosticResult CheckSwisTcpConnectionToPrimaryEngine()
        {
            var primaryEngine = EngineHelper.GetPrimaryEngine();
            using (var tcpClient = new TcpClient())
            {
                try
                {
                    tcpClient.Connect(primaryEngine.ServerName, primaryEngine.BusinessLayerPort);
                    return Success(Resources.NetworkPortSwisTcpConnectPrimaryEngineSuccessMessage, primaryEngine.ServerName, primaryEngine.BusinessLayerPort);
                }
                catch (SocketException ex)
                {
                    return Failure(Resources.NetworkPortSwisTcpConnectPrimaryEngineFailureMessage, primaryEngine.ServerName, primaryEngine.BusinessLayerPort, ex.Message);
                }
            }
        }

        private int GetTrapPort()
        {
            // The setting is looked up using the trap service executable's path under the install
            // folder, with 162, the well-known SNMP trap port, as the last argument.
            var configPath = Path.Combine(OrionHelper.GetInstallPath(), @"SWTrapService.exe");
            return this.networkPortInspector.GetPort(configPath, @"TrapPort", 162);
        }

        private static int? GetWebSitePort(string machineName)
        {
            // Server names are compared using the invariant culture and ignoring case, and the
            // first matching record wins.
            var webSite = WebSiteHelper.GetWebSites()
                .FirstOrDefault(w =>
                    string.Compare(w.ServerName, machineName, StringComparison.InvariantCultureIgnoreCase) == 0);
            if (webSite != null)
            {
                int websitePort = webSite.Port;
                return websitePort;
            }
            // Returning null rather than 0 lets the caller tell a missing record apart from a port
            // value.
            return null;
        }

        private int GetSysLogPort()
        {
            // Same lookup as GetTrapPort, using the syslog service executable, the UDPListenPort
            // setting and 514, the well-known syslog port.
            var configPath = Path.Combine(OrionHelper.GetInstallPath(), @"SyslogService.exe");
            return this.networkPortInspector.GetPort(
                configPath,
                @"UDPListenPort",
                514);
        }
    }
}
