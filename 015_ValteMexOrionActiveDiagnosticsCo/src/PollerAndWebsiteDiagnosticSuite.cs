/*
 * Runs install and upgrade diagnostics across the primary engine, additional pollers and
 * additional web servers, and returns each outcome as a result with a status, an explanation and
 * sometimes a resolution. The public methods carrying Diagnostic attributes are the entry points;
 * their attribute options pick the engine types and scenarios each one runs in, and some run only
 * after the database connection check. Private helpers do the work. IsInstalledBetaVersion reads
 * one settings row, and CheckOs and CheckNet query servers in parallel and write their reports
 * into the caller's StringBuilder. The module checks build a name-to-version map of the primary's
 * modules, diff another server against it with CheckInstalledModules, then grade and format the
 * result with AnalyzeModuleDifferences.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Core.Helpers;
using ValteMex.Orion.ActiveDiagnostics.Core.HighAvailability;
using ValteMex.Orion.ActiveDiagnostics.Engine;
using IModulesInfoProvider = ValteMex.Orion.ActiveDiagnostics.Engine.IModulesInfoProvider;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.ActiveDiagnostics.Core
{
    [DiagnosticSuite(typeof(Resources), "ApAwDiagnosticSuiteName")]
    public class PollerAndWebsiteDiagnosticSuite : DiagnosticSuite
    {
        /// <summary>
        /// Logger shared by every call; the parallel OS and .NET lookups write error lines to it
        /// and the module comparison writes trace lines.
        /// </summary>
        private static readonly Log Log = new Log();

        #region Poller and Website diagnostics 10017

        /// <summary>
        /// Checks that this machine can ping the primary engine, first at its stored IP address and
        /// then by its server name. On the primary itself no ping is sent and the check succeeds. A
        /// missing engine list or a missing primary engine fails before any network traffic.
        /// </summary>
        [Diagnostic(typeof(Resources), "EngineIpCheck",
            EngineOptions = SuiteExecutionEngineOptions.Additional | SuiteExecutionEngineOptions.Web | SuiteExecutionEngineOptions.FreePoller | SuiteExecutionEngineOptions.CurrentEngine,
            ExecutionOptions = SuiteExecutionScenarioOptions.Install | SuiteExecutionScenarioOptions.Upgrade, Priority = 1)]
        public IDiagnosticResult EngineIpCheck()
        {
            var allEngines = EngineHelper.GetAllEngines();
            if (allEngines == null)
                return Failure(Resources.EngineIpCheckCannotListEngines);

            // The first engine flagged as primary is used; if the list holds several, only that
            // first one is pinged.
            var primaryEngine = allEngines.ToList().FirstOrDefault(e => e.IsPrimaryServerType);
            if (primaryEngine == null)
                return Failure(Resources.EngineIpCheckCannotFindMain);
            // The comparison uses invariant culture and ignores case, so a machine named "srv01"
            // matches a stored name "SRV01" and the ping is skipped.
            if (!Environment.MachineName.Equals(primaryEngine.ServerName, StringComparison.InvariantCultureIgnoreCase))
            {
                try
                {
                    using (var ping = new Ping())
                    {
                        // An empty IP address skips the address ping and goes straight to the name
                        // ping; if both the address and the name are empty, nothing is sent and
                        // the check succeeds.
                        if (!string.IsNullOrEmpty(primaryEngine.IpAddress))
                        {
                            // Any reply status other than Success, such as a timeout, fails the
                            // check. The explanation is the resource text with the address
                            // appended directly after it.
                            var pingReplyIp = ping.Send(primaryEngine.IpAddress);
                            if (pingReplyIp == null || pingReplyIp.Status != IPStatus.Success)
                            {
                                return new DiagnosticResult
                                {
                                    CurrentStatus = DiagnosticStatus.Failure,
                                    Explanation = Resources.EngineIpCheckFailedIps + primaryEngine.IpAddress,
                                    Resolution = Resources.EngineIpCheckFailure,
                                    KnowledgeBaseId = "MT109819"
                                };
                            }
                        }

                        if (!string.IsNullOrEmpty(primaryEngine.ServerName))
                        {
                            // The name ping runs only after the address ping succeeded or was
                            // skipped, so a failure result names only the first target that did
                            // not answer.
                            var pingReplyName = ping.Send(primaryEngine.ServerName);
                            if (pingReplyName == null || pingReplyName.Status != IPStatus.Success)
                            {
                                return new DiagnosticResult
                                {
                                    CurrentStatus = DiagnosticStatus.Failure,
                                    Explanation = Resources.EngineIpCheckFailedMachineName + primaryEngine.ServerName,
                                    Resolution = Resources.EngineIpCheckFailure,
                                    KnowledgeBaseId = "MT109819"
                                };
                            }
                        }
                    }
                }
                catch
                {
                    // Any exception from Ping lands here, for example a PingException when the
                    // name cannot be resolved. It gives a failure whose only text is the error
                    // resolution.
                    return new DiagnosticResult
                    {
                        CurrentStatus = DiagnosticStatus.Failure,
                        Resolution = Resources.EngineIpCheckFailureError
                    };
                }
            }

            return Success(Resources.EngineIpCheckSuccess);
        }

        /// <summary>
        /// Maps the execution engine to a server-type label and passes whether this is an upgrade,
        /// so the result text says which kind of server holds the beta database.
        /// </summary>
        [Diagnostic(typeof(Resources), "RtmOrBetaVersionInstalledCheck", EngineOptions = SuiteExecutionEngineOptions.Primary | SuiteExecutionEngineOptions.Additional | SuiteExecutionEngineOptions.Web,
            ExecutionOptions = SuiteExecutionScenarioOptions.Install | SuiteExecutionScenarioOptions.Upgrade)]
        public IDiagnosticResult RtmOrBetaVersionInstalledCheck(ISuiteExecutionContext context)
        {
            if (context == null)
            {
                // A null context throws instead of producing a result, because both the engine and
                // the scenario are read from it.
                throw new ArgumentNullException("context");
            }

            switch (context.Engine)
            {
                case SuiteExecutionEngine.Main:
                    return GetRtmOrBetaCheckResult(context.Scenario == SuiteExecutionScenario.Upgrade, Resources.ApAw_serverTypePrimary);
                case SuiteExecutionEngine.AdditionalPoller:
                    return GetRtmOrBetaCheckResult(context.Scenario == SuiteExecutionScenario.Upgrade, Resources.ApAw_serverTypeAdditional);
                case SuiteExecutionEngine.AdditionalWebsite:
                    return GetRtmOrBetaCheckResult(context.Scenario == SuiteExecutionScenario.Upgrade, Resources.ApAw_serverTypeWebsite);
            }
            // Every other engine value, such as a free poller, gets a Success that carries the
            // skipped text rather than a separate skip status.
            return Success(Resources.RTMorBetaVersionInstalledCheck_Skipped);
        }

        /// <summary>
        /// Reads the beta blocker setting from the Settings table and returns true only when its
        /// value converts to 1. A missing row, a NULL value or any other number all give false.
        /// </summary>
        private static bool IsInstalledBetaVersion()
        {
            var result = 0;
            using (var cmd = SqlHelper.GetTextCommand("select CurrentValue from Settings where SettingID = 'Database-Beta-Blocker'"))
            {
                using (var reader = SqlHelper.ExecuteReader(cmd))
                {
                    if (reader.Read())
                    {
                        // Convert.ToInt32 accepts numeric strings as well as numbers; a value that
                        // is not numeric throws out of this method and is not turned into a
                        // result.
                        result = !reader.IsDBNull(0) ? Convert.ToInt32(reader.GetValue(0)) : 0;
                    }
                }
            }
            return result == 1;
        }

        /// <summary>
        /// Compares operating systems across all servers. No servers gives a Failure, and a single
        /// server succeeds without any OS lookup. Two or more go to CheckOs, and its report becomes
        /// the explanation of either a Warning, when OS strings differ, or a Success.
        /// </summary>
        [Diagnostic(typeof(Resources), "OSOnEnginesMatchCheck",
            EngineOptions = SuiteExecutionEngineOptions.Primary,
            ExecutionOptions = SuiteExecutionScenarioOptions.Install | SuiteExecutionScenarioOptions.Upgrade
            , KnowledgeBaseId = "MT129935"
            , Timeout = 30000, Priority = 3)]
        public IDiagnosticResult OsInstalledCheck()
        {
            var kbId = "MT129935";
            // Sorting by server id fixes the order in which servers reach CheckOs and its server
            // grouping.
            var orionServers = OrionServerHelper.GetOrionServers().OrderBy(server => server.OrionServerId).ToList();

            if (orionServers.Count == 0)
            {
                return new DiagnosticResult
                {
                    CurrentStatus = DiagnosticStatus.Failure,
                    Explanation = Resources.OSOnEnginesMatchCheck_Fail,
                    KnowledgeBaseId = kbId
                };
            }
            if (orionServers.Count == 1)
            {
                return Success(Resources.OSOnEnginesMatchCheck_OneEngine);
            }

            var dataSb = new StringBuilder();
            // The leading blank line makes the report start on its own line under whatever header
            // displays the explanation.
            dataSb.AppendLine();
            var isWarningDetected = CheckOs(orionServers, dataSb);

            if (isWarningDetected)
            {
                return new DiagnosticResult
                {
                    CurrentStatus = DiagnosticStatus.Warning,
                    Explanation = dataSb.ToString(),
                    KnowledgeBaseId = kbId
                };
            }

            return Success(dataSb.ToString());
        }

        /// <summary>
        /// Compares .NET versions on all servers. Unlike the OS check, a single server is still
        /// queried, because the rule here is that every server runs 4.8 and not only that servers
        /// match each other.
        /// </summary>
        [Diagnostic(typeof(Resources), "DotNetInstalledCheck", EngineOptions = SuiteExecutionEngineOptions.Primary,
            ExecutionOptions = SuiteExecutionScenarioOptions.Install | SuiteExecutionScenarioOptions.Upgrade
            , Timeout = 30000, Priority = 3, PreflightRole = PreflightSuiteRole.Engine)]
        public IDiagnosticResult DotNetInstalledCheck()
        {

            // When the helper reports that the main poller is in standby, the check returns a
            // Success with the skip text and queries no server.
            if (HighAvailabilityHelper.IsMainPollerStandby())
            {
                return Success(Resources.DotNetInstalledCheck_Skip);
            }

            var orionServers = OrionServerHelper.GetOrionServers().OrderBy(server => server.OrionServerId).ToList();

            if (orionServers.Count == 0)
            {
                // An empty server list fails with the same text the OS check uses for that case.
                return new DiagnosticResult
                {
                    CurrentStatus = DiagnosticStatus.Failure,
                    Explanation = Resources.OSOnEnginesMatchCheck_Fail,
                };
            }

            var dataSb = new StringBuilder();
            dataSb.AppendLine();

            // True means at least one server is off 4.8 or could not be read. That gives a Warning
            // that also carries the update resolution.
            var isNetUpdatePermitted = CheckNet(orionServers, dataSb);

            if (isNetUpdatePermitted)
            {
                return new DiagnosticResult
                {
                    CurrentStatus = DiagnosticStatus.Warning,
                    Explanation = dataSb.ToString(),
                    Resolution = Resources.DotNetInstalledCheck_Resolution
                };
            }

            return Success(dataSb.ToString());
        }

        #endregion

        /// <summary>
        /// Reads the .NET version of each server from its registry in parallel. Each server ends up
        /// in exactly one of two collections: the version map when the major number is non-zero, or
        /// the undetected list otherwise. Timeouts, exceptions and a major of zero all count as
        /// undetected. Returns true when any detected version is not 4.8 or any server is
        /// undetected; for example 4.8.1 passes and 4.7.2 sets the flag.
        /// </summary>
        private static bool CheckNet(IReadOnlyCollection<OrionServerInfo> engines, StringBuilder dataSb)
        {
            var isNetUpdatePermitted = false;
            var serverNetVersionMap = new Dictionary<OrionServerInfo, Version>();
            var serversWithNetMajorZero = new List<OrionServerInfo>();
            // A single lock guards both collections, because Dictionary and List are not
            // thread-safe and the parallel bodies and inner tasks write to them at the same time.
            var syncRoot = new object();
            // Per-server wait in milliseconds; the whole call can still take longer, since
            // Parallel.ForEach may run fewer bodies at once than there are servers.
            int timeout = 10000;

            if(engines.Count > 0)
            {
                // Parallel.ForEach returns only after every body has finished, and each body
                // returns after its own wait ends, so the sweep below runs after every wait has
                // completed.
                Parallel.ForEach(engines, (server) =>
                {
                    try
                    {
                        // The lookup runs in a separate task so its wait can be bounded. The
                        // registry read itself is not cancelled and may finish after the timeout.
                        var tmpTask = Task.Run(() =>
                        {
                            var version = DotNetHelper.GetVersionFromRegistry(server.ServerName);
                            lock (syncRoot)
                            {
                                // A task that finishes after its server was already marked
                                // undetected by the timeout branch returns here. This keeps a
                                // server out of both collections and stops Dictionary.Add from
                                // throwing on a duplicate key.
                                if (serverNetVersionMap.ContainsKey(server) || serversWithNetMajorZero.Contains(server))
                                {
                                    return;
                                }
                                // A major version of zero is treated as "could not detect", so a
                                // failed lookup and a timeout are reported the same way.
                                if(version.Major != 0)
                                {
                                    serverNetVersionMap.Add(server, version);
                                }
                                else
                                {
                                    serversWithNetMajorZero.Add(server);
                                }
                            }
                        });

                        // Wait returns false when the timeout passes; if the task faulted, Wait
                        // throws an AggregateException, which the catch below handles.
                        if(!tmpTask.Wait(timeout))
                        {
                            lock (syncRoot)
                            {
                                if (!serverNetVersionMap.ContainsKey(server) && !serversWithNetMajorZero.Contains(server))
                                {
                                    serversWithNetMajorZero.Add(server);
                                }
                            }
                        }
                    }
                    catch(Exception)
                    {
                        // The server is not recorded here; the sweep after the loop moves it to
                        // the undetected list.
                        Log.ErrorFormat(@"Could not get .NET version for {0}", server.ServerName);
                    }
                }
                );
            }

            // Any server still in neither collection, such as one whose lookup threw, is added as
            // undetected, so every input server appears in the report exactly once.
            lock (syncRoot)
            {
                foreach (var engine in engines)
                {
                    if (serverNetVersionMap.ContainsKey(engine) || serversWithNetMajorZero.Contains(engine))
                    {
                        continue;
                    }

                    serversWithNetMajorZero.Add(engine);
                }
            }

            // Both Major and Minor must match, so 4.8.0 and 4.8.1 pass while 4.6.2 or 3.5 set the
            // flag. Build and revision are not checked.
            if (serverNetVersionMap.Values.Any(version => version.Major != 4 || version.Minor != 8) || serversWithNetMajorZero.Any())
            {
                isNetUpdatePermitted = true;
            }

            var sb = new StringBuilder();
            // The explanatory text goes ahead of the server list only when the check will warn; a
            // passing report holds just the list.
            if (isNetUpdatePermitted)
            {
                dataSb.AppendLine(Resources.DotNetInstalledCheck_Info);
                dataSb.AppendLine();
            }

            sb.AppendLine(Resources.OSOnEnginesMatchCheck_ListNet);

            const string format = "Server: {0}, .NET: {1}";
            // Detected servers are listed first, in the map's enumeration order, and undetected
            // ones follow in the order they were added.
            foreach (var server in serverNetVersionMap.Keys)
            {
                // The version uses Version.ToString, which prints only the components it holds,
                // for example "Server: APP1, .NET: 4.8.1".
                sb.AppendLine(String.Format(format, server.ServerName, serverNetVersionMap[server]));
            }

            foreach (var serverWithoutVersion in serversWithNetMajorZero)
            {
                sb.AppendLine(String.Format(format, serverWithoutVersion.ServerName, Resources.OSOnEnginesMatchCheck_CanNotDetect));
            }

            dataSb.AppendLine(sb.ToString());

            return isNetUpdatePermitted;
        }

        /// <summary>
        /// Splits servers by whether their IP address is empty. Servers with an address are queried
        /// in parallel, taking the OS string from nodes data and falling back to WMI when that is
        /// empty. Servers without an address are not queried and are listed as not detectable.
        /// Returns true only when two or more detected OS strings differ; undetected servers never
        /// count toward the mismatch.
        /// </summary>
        private static bool CheckOs(List<OrionServerInfo> servers, StringBuilder dataSb)
        {
            var isOsUpdatePermitted = false;
            var serverOsMap = new Dictionary<OrionServerInfo, string>();
            var serversWithoutVersion = new List<OrionServerInfo>();
            var syncRoot = new object();
            // A lookup returns an empty sequence for a key with no entries, so both groups below
            // are safe to enumerate even when every server falls on one side.
            var servergroup = servers.ToLookup(e => string.IsNullOrEmpty(e.IpAddress));
            var serversUsingWMI = servergroup[true].ToList();
            var serversUsingNodesData = servergroup[false].ToList();
            int timeout = 10000;

            if(serversUsingNodesData.Count > 0)
            {
                Parallel.ForEach(serversUsingNodesData, (server) =>
                {
                    try
                    {
                        var tmpTask = Task.Run(() =>
                        {
                            var version = OrionServerHelper.GetOsVersionFromNodesData(server);
                            // An empty string from nodes data triggers the WMI lookup; a server
                            // counts as detected if either source yields a non-empty string.
                            if (String.IsNullOrEmpty(version))
                            {
                                version = OrionServerHelper.GetOsVersionFromWmi(server);
                            }

                            lock (syncRoot)
                            {
                                // Same duplicate guard as in CheckNet: a result that arrives after
                                // the timeout branch marked this server is dropped.
                                if (serverOsMap.ContainsKey(server) || serversWithoutVersion.Contains(server))
                                {
                                    return;
                                }
                                if(!string.IsNullOrEmpty(version))
                                {
                                    serverOsMap.Add(server, version);
                                }
                                else
                                {
                                    serversWithoutVersion.Add(server);
                                }
                            }
                        });
                        // A timed-out lookup marks the server undetected unless its task has
                        // already stored a result.
                        if(!tmpTask.Wait(timeout))
                        {
                            lock (syncRoot)
                            {
                                if (!serverOsMap.ContainsKey(server) && !serversWithoutVersion.Contains(server))
                                {
                                    serversWithoutVersion.Add(server);
                                }
                            }
                        }
                    }
                    catch(Exception)
                    {
                        Log.ErrorFormat(@"Could not get OS version for {0}", server.ServerName);
                    }
                }
                );

                // The strings are compared case-sensitively and ordinally, so "Windows Server
                // 2019" and "Windows Server 2022" set the flag, and so would two strings differing
                // only in case. With one or zero detected servers the flag stays false.
                if (serverOsMap.Count > 1)
                {
                    foreach (var osVersion in serverOsMap.Values)
                    {
                        if (serverOsMap.Values.Any(v => v != osVersion))
                        {
                            isOsUpdatePermitted = true;
                            break;
                        }
                    }
                }

            }

            // Sweeps the queried group so that a server whose lookup threw is still reported as
            // undetected.
            lock (syncRoot)
            {
                foreach (var engine in serversUsingNodesData)
                {
                    if(serverOsMap.ContainsKey(engine) || serversWithoutVersion.Contains(engine))
                    {
                        continue;
                    }
                    serversWithoutVersion.Add(engine);
                }
            }
            
            // The report lists three groups in turn: detected servers, queried servers with no
            // result, and servers skipped for having no IP address, each line carrying the server
            // id.
            var sb = new StringBuilder(Resources.OSOnEnginesMatchCheck_List);
            sb.AppendLine();

            const string format = "Id: {0}, Server: {1}, OS: {2}";

            foreach (var server in serverOsMap.Keys)
            {
                sb.AppendLine(String.Format(format, server.OrionServerId, server.ServerName, serverOsMap[server]));
            }

            foreach (var serverWithoutVersion in serversWithoutVersion)
            {
                sb.AppendLine(String.Format(format, serverWithoutVersion.OrionServerId, serverWithoutVersion.ServerName,
                                            Resources.OSOnEnginesMatchCheck_CanNotDetect));
            }

            foreach(var serverWithEmptyIp in serversUsingWMI)
            {
                sb.AppendLine(String.Format(format, serverWithEmptyIp.OrionServerId, serverWithEmptyIp.ServerName,
                                           Resources.OSOnEnginesMatchCheck_CanNotDetect));
            }
            dataSb.AppendLine(sb.ToString());

            return isOsUpdatePermitted;
        }

        #region Poller And Website Diagnostic tests 18512
        /// <summary>
        /// Grades the beta setting: no beta gives Success, beta on install gives Failure, and beta
        /// during an upgrade gives only a Warning. Each call queries the database again.
        /// </summary>
        private IDiagnosticResult GetRtmOrBetaCheckResult(bool updateScenario, string engine)
        {
            var isBeta = IsInstalledBetaVersion();

            if (!isBeta)
            {
                return Success(String.Format(Resources.RTMVersionInstalled, engine));
            }

            if(!updateScenario)
            {
                return Failure(String.Format(Resources.BetaVersionInstalled, engine));
            }

            return Warning(String.Format(Resources.BetaVersionInstalled, engine));
        }

        /// <summary>
        /// Counts Engines rows whose ServerType is 'Primary'. Exactly one passes; zero or two or
        /// more both give the same failure.
        /// </summary>
        [Diagnostic(typeof(Resources), "QuantityOfPrimaryPollersCheck", EngineOptions = SuiteExecutionEngineOptions.Primary | SuiteExecutionEngineOptions.Additional |
            SuiteExecutionEngineOptions.Web | SuiteExecutionEngineOptions.FreePoller | SuiteExecutionEngineOptions.ConfigurationWizard | SuiteExecutionEngineOptions.CurrentEngine,
            ExecutionOptions = SuiteExecutionScenarioOptions.Install | SuiteExecutionScenarioOptions.Upgrade, DependsOn = "DatabaseConnectionDiagnosticSuite.OpenDatabaseConnection")]
        public IDiagnosticResult QuantityOfPrimaryPollersCheck()
        {
            using (var connection = DatabaseFunctions.CreateConnection())
            {
                using (var command = new SqlCommand("SELECT COUNT(*) FROM Engines WHERE ServerType = 'Primary'", connection))
                {
                    // SQL Server returns COUNT(*) as int, so the unboxing cast matches; a database
                    // error throws out of the check.
                    int count = (int)command.ExecuteScalar();

                    return count == 1
                        ? Success(Resources.QuantityOfPrimaryPollersCheck_Success)
                        : new DiagnosticResult
                        {
                            CurrentStatus = DiagnosticStatus.Failure,
                            Explanation = Resources.QuantityOfPrimaryPollersCheck_Failure,
                            Resolution = Resources.QuantityOfPrimaryPollersCheck_Resolution,
                            KnowledgeBaseId = "MT34603"
                        };
                }
            }
        }

        /// <summary>
        /// Same rule as the poller count, applied to Websites rows whose Type is 'Primary'; this
        /// failure carries no knowledge base id.
        /// </summary>
        [Diagnostic(typeof(Resources), "QuantityOfPrimaryWebsitesCheck", EngineOptions = SuiteExecutionEngineOptions.Primary | SuiteExecutionEngineOptions.Additional |
            SuiteExecutionEngineOptions.Web | SuiteExecutionEngineOptions.FreePoller | SuiteExecutionEngineOptions.ConfigurationWizard | SuiteExecutionEngineOptions.CurrentEngine,
            ExecutionOptions = SuiteExecutionScenarioOptions.Install | SuiteExecutionScenarioOptions.Upgrade, DependsOn = "DatabaseConnectionDiagnosticSuite.OpenDatabaseConnection")]
        public IDiagnosticResult QuantityOfPrimaryWebsitesCheck()
        {
            using (var connection = DatabaseFunctions.CreateConnection())
            {
                using (var command = new SqlCommand("SELECT COUNT(*) FROM Websites WHERE Type = 'Primary'", connection))
                {
                    var count = (int)command.ExecuteScalar();

                    return count == 1
                        ? Success(Resources.QuantityOfPrimaryWebsitesCheck_Success)
                        : new DiagnosticResult
                        {
                            CurrentStatus = DiagnosticStatus.Failure,
                            Explanation = Resources.QuantityOfPrimaryWebsitesCheck_Failure,
                            Resolution = Resources.QuantityOfPrimaryWebsitesCheck_Resolution
                        };
                }
            }
        }

        #region 10018 DS component mismatch
        /// <summary>
        /// Upgrade check on the primary that compares module versions on every additional poller
        /// and web server against the primary. The context is only checked for null.
        /// </summary>
        [Diagnostic(typeof(Resources), "ApAwModuleMismatchTestName", Priority = 2, ExecutionOptions = SuiteExecutionScenarioOptions.Upgrade, PreflightRole = PreflightSuiteRole.Engine,
            DependsOn = "DatabaseConnectionDiagnosticSuite.OpenDatabaseConnection",
            EngineOptions = SuiteExecutionEngineOptions.Primary)]
        public IDiagnosticResult ModuleMismatch(ISuiteExecutionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            return VerifyModuleMismatchForAllPollersAndWebSites();
        }

        /// <summary>
        /// Upgrade check on an additional poller that compares only the current engine's modules
        /// with the primary's.
        /// </summary>
        [Diagnostic(typeof(Resources), "ApModuleMismatchTestName", Priority = 2, ExecutionOptions = SuiteExecutionScenarioOptions.Upgrade,
            DependsOn = "DatabaseConnectionDiagnosticSuite.OpenDatabaseConnection",
            EngineOptions = SuiteExecutionEngineOptions.Additional | SuiteExecutionEngineOptions.CurrentEngine)]
        public IDiagnosticResult ModuleMismatchPoller(ISuiteExecutionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            return VerifyModulesMismatchForCurrentPoller();
        }

        /// <summary>
        /// Upgrade check on a web server that compares only the current web site's modules with the
        /// primary's.
        /// </summary>
        [Diagnostic(typeof(Resources), "AwModuleMismatchTestName", Priority = 2, ExecutionOptions = SuiteExecutionScenarioOptions.Upgrade,
            DependsOn = "DatabaseConnectionDiagnosticSuite.OpenDatabaseConnection",
            EngineOptions = SuiteExecutionEngineOptions.Web)]
        public IDiagnosticResult ModuleMismatchWebsite(ISuiteExecutionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            return VerifyModulesMismatchForCurrentWebSite();
        }

        /// <summary>
        /// Needs a primary engine, and succeeds at once when there are no additional engines or web
        /// sites. Otherwise it builds the primary's module map and appends one section per server
        /// to a shared explanation.
        /// </summary>
        private IDiagnosticResult VerifyModuleMismatchForAllPollersAndWebSites()
        {
            var primaryEngine = EngineHelper.GetPrimaryEngine();
            if (primaryEngine != null)
            {
                var additionalServers = new List<EngineInfo>(EngineHelper.GetAdditionalEngines());
                var additionalWebSites = new List<WebSiteInfo>(WebSiteHelper.GetAdditionalWebSites());

                if (additionalServers.Count == 0 && additionalWebSites.Count == 0)
                {
                    return Success(Resources.ApAw_OnlyPrimaryEngineInstalled);
                }

                var primModuleProvider = ModulesInfoProviderFactory.Create(primaryEngine);
                var primaryModules = primModuleProvider.GetInstalledModulesInfo();
                // A null module list from the primary stops the whole check, because there is
                // nothing to compare against; the primary's server name is passed to Failure along
                // with the message.
                if (primaryModules == null)
                {
                    var failureResult = Failure(Resources.ApAw_FailedToObtainPrimaryModuleList, primaryEngine.ServerName);
                    failureResult.Resolution = Resources.ApAw_GeneralApiResolition;
                    return failureResult;
                }
                // ToDictionary throws ArgumentException if the primary reports the same module
                // name twice.
                var primaryModuleCache = primaryModules.ToDictionary(m => m.ModuleName, m => m.Version);

                // The result starts as Success and any server whose status is not Success turns it
                // into Failure. A server whose module list could not be read grades as Warning, so
                // it also fails the overall result.
                var diagResult = new DiagnosticResult
                {
                    DisplayName = Resources.ApAw_ModuleVersionMismatchHeader,
                    CurrentStatus = DiagnosticStatus.Success,
                };

                var explainBuilder = new StringBuilder();
                // Pollers are appended before web sites, so the explanation lists every additional
                // engine first.
                foreach (var engine in additionalServers)
                {
                    var moduleInfoProvider = ModulesInfoProviderFactory.Create(engine);
                    var foundMismatches = CheckInstalledModules(moduleInfoProvider, engine.ServerName, primaryModuleCache);
                    var aggregatedStatus = AnalyzeModuleDifferences(engine.ServerName, EngineHelper.ServerTypeDescription(engine), foundMismatches, explainBuilder);

                    if (aggregatedStatus != DiagnosticStatus.Success)
                    {
                        diagResult.CurrentStatus = DiagnosticStatus.Failure;
                    }
                }
                foreach (var engine in additionalWebSites)
                {
                    var moduleInfoProvider = ModulesInfoProviderFactory.Create(engine);
                    var foundMismatches = CheckInstalledModules(moduleInfoProvider, engine.ServerName, primaryModuleCache);
                    var aggregatedStatus = AnalyzeModuleDifferences(engine.ServerName, Resources.ApAw_serverTypeWebsite, foundMismatches, explainBuilder);

                    if (aggregatedStatus != DiagnosticStatus.Success)
                    {
                        diagResult.CurrentStatus = DiagnosticStatus.Failure;
                    }
                }

                diagResult.Explanation = explainBuilder.ToString();
                // add generic resolution here in case there are no resolutions of components
                if (diagResult.CurrentStatus == DiagnosticStatus.Failure && String.IsNullOrEmpty(diagResult.Resolution))
                {
                    diagResult.Resolution = Resources.ApAw_EngineOutOfDateResolition;
                }
                return diagResult;
            }
            var failure = Failure(Resources.ApAw_FailedToObtainPrimaryEngine);
            failure.Resolution = Resources.ApAw_GeneralApiResolition;
            return failure;
        }

        /// <summary>
        /// Same comparison as the all-servers check but for this engine only. Here the status from
        /// AnalyzeModuleDifferences is used as is, so an unreadable module list gives a Warning
        /// rather than a Failure. Missing current engine, missing primary modules and missing
        /// primary engine each give a distinct failure with the general resolution.
        /// </summary>
        private IDiagnosticResult VerifyModulesMismatchForCurrentPoller()
        {
            var primaryEngine = EngineHelper.GetPrimaryEngine();
            if (primaryEngine != null)
            {
                var primModuleProvider = ModulesInfoProviderFactory.Create(primaryEngine);
                var primaryModules = primModuleProvider.GetInstalledModulesInfo();
                if (primaryModules != null)
                {
                    var primaryModuleCache = primaryModules.ToDictionary(m => m.ModuleName, m => m.Version);

                    var currentEngine = EngineHelper.GetCurrentEngine();
                    if (currentEngine != null)
                    {
                        var explainBuilder = new StringBuilder();
                        var moduleInfoProvider = ModulesInfoProviderFactory.Create(currentEngine);
                        var foundMismatches = CheckInstalledModules(moduleInfoProvider, currentEngine.ServerName, primaryModuleCache);
                        var aggregatedStatus = AnalyzeModuleDifferences(currentEngine.ServerName, EngineHelper.ServerTypeDescription(currentEngine), foundMismatches, explainBuilder);

                        var diagResult = new DiagnosticResult
                        {
                            DisplayName = Resources.ApAw_ModuleVersionMismatchHeader,
                            Explanation = explainBuilder.ToString(),
                            CurrentStatus = aggregatedStatus
                        };

                        // add generic resolution here in case there are no resolutions of components
                        if (diagResult.CurrentStatus == DiagnosticStatus.Failure && String.IsNullOrEmpty(diagResult.Resolution))
                        {
                            diagResult.Resolution = Resources.ApAw_EngineOutOfDateResolition;
                        }

                        return diagResult;
                    }
                    var failure1 = Failure(Resources.ApAw_FailedToObtainCurrentEngine);
                    failure1.Resolution = Resources.ApAw_GeneralApiResolition;
                    return failure1;
                }
                var failure2 = Failure(Resources.ApAw_FailedToObtainPrimaryModuleList, primaryEngine.ServerName);
                failure2.Resolution = Resources.ApAw_GeneralApiResolition;
                return failure2;

            }
            var failure3 = Failure(Resources.ApAw_FailedToObtainPrimaryEngine);
            failure3.Resolution = Resources.ApAw_GeneralApiResolition;
            return failure3;
        }

        /// <summary>
        /// Twin of the current-poller check, except that the current server comes from the web site
        /// helper and is labelled as a web site.
        /// </summary>
        private IDiagnosticResult VerifyModulesMismatchForCurrentWebSite()
        {
            var primaryEngine = EngineHelper.GetPrimaryEngine();
            if (primaryEngine != null)
            {
                var primModuleProvider = ModulesInfoProviderFactory.Create(primaryEngine);
                var primaryModules = primModuleProvider.GetInstalledModulesInfo();
                if (primaryModules != null)
                {
                    var primaryModuleCache = primaryModules.ToDictionary(m => m.ModuleName, m => m.Version);

                    var currentEngine = WebSiteHelper.GetCurrentWebSite();
                    if (currentEngine != null)
                    {
                        var explainBuilder = new StringBuilder();
                        var moduleInfoProvider = ModulesInfoProviderFactory.Create(currentEngine);
                        var foundMismatches = CheckInstalledModules(moduleInfoProvider, currentEngine.ServerName, primaryModuleCache);
                        var aggregatedStatus = AnalyzeModuleDifferences(currentEngine.ServerName, Resources.ApAw_serverTypeWebsite, foundMismatches, explainBuilder);
                        var diagResult = new DiagnosticResult
                        {
                            DisplayName = Resources.ApAw_ModuleVersionMismatchHeader,
                            Explanation = explainBuilder.ToString(),
                            CurrentStatus = aggregatedStatus
                        };
                        
                        // add generic resolution here in case there are no resolutions of components
                        if (diagResult.CurrentStatus == DiagnosticStatus.Failure && String.IsNullOrEmpty(diagResult.Resolution))
                        {
                            diagResult.Resolution = Resources.ApAw_EngineOutOfDateResolition;
                        }

                        return diagResult;
                    }
                    var failure1 = Failure(Resources.ApAw_FailedToObtainCurrentWebsite);
                    failure1.Resolution = Resources.ApAw_GeneralApiResolition;
                    return failure1;
                }
                var failure2 = Failure(Resources.ApAw_FailedToObtainPrimaryModuleList, primaryEngine.ServerName);
                failure2.Resolution = Resources.ApAw_GeneralApiResolition;
                return failure2;

            }
            var failure3 = Failure(Resources.ApAw_FailedToObtainPrimaryEngine);
            failure3.Resolution = Resources.ApAw_GeneralApiResolition;
            return failure3;
        }

        /// <summary>
        /// Returns one tuple of (this server's module, primary's version) for each module installed
        /// on both with unequal versions. Modules that the primary lacks, or that only the primary
        /// has, are ignored. For example, primary X 2.1 and server X 2.0 gives (X 2.0, 2.1).
        /// Returns null when the provider returns no list, which AnalyzeModuleDifferences reports
        /// as a Warning.
        /// </summary>
        private ICollection<Tuple<ModuleInfo, Version>> CheckInstalledModules(IModulesInfoProvider moduleInfoProvider, string serverName, IDictionary<string, Version> primaryModuleCache)
        {
            // The IsTraceEnabled guard skips building the message when tracing is off.
            if (Log.IsTraceEnabled)
            {
                Log.TraceFormat(@"Found poller/server for version check: (ServerName={0})", serverName);
            }

            var modules = moduleInfoProvider.GetInstalledModulesInfo();
            if (modules != null)
            {
                var foundDifferences = new List<Tuple<ModuleInfo, Version>>();
                foreach (var module in modules)
                {
                    Version moduleVersion;
                    if (primaryModuleCache.TryGetValue(module.ModuleName, out moduleVersion))
                    {
                        if (Log.IsTraceEnabled)
                        {
                            Log.TraceFormat(@"Poller/website version check: (ServerName={0}, Module={1}, Version={2}, Main Version={3})", serverName,
                                module.ModuleName, module.Version, moduleVersion);
                        }

                        // Version.Equals compares every component, so 2.1 and 2.1.0 count as
                        // different, since an unset build number is -1 rather than 0.
                        if (!moduleVersion.Equals(module.Version))
                        {
                            foundDifferences.Add(new Tuple<ModuleInfo, Version>(module, moduleVersion));
                        }
                    }
                }
                return foundDifferences;
            }
            // failed to obtain module list
            return null;
        }

        /// <summary>
        /// Appends a header for the server and then one of three bodies. A null list gives an
        /// indented list-failure line and returns Warning, an empty list gives the all-match line
        /// and returns Success, and otherwise it returns Failure after writing one indented record
        /// per mismatch.
        /// </summary>
        private static DiagnosticStatus AnalyzeModuleDifferences(string serverName, string serverTypeDesc, ICollection<Tuple<ModuleInfo, Version>> foundMismatches,
                                                                StringBuilder descBuilder)
        {
            descBuilder.AppendFormat(Resources.ApAw_EngineHeader, serverTypeDesc, serverName);
            descBuilder.AppendLine();
            if (foundMismatches == null)
            {
                descBuilder.Append(@"  ");
                descBuilder.AppendLine(Resources.ApAw_EngineModuleListFailure);
                return DiagnosticStatus.Warning;
            }

            if (foundMismatches.Count == 0)
            {
                descBuilder.AppendLine(Resources.ApAw_EngineAllModulesMatch);
                return DiagnosticStatus.Success;
            }

            descBuilder.AppendLine(Resources.ApAw_EngineOutOfDateModulesHeader);
            foreach (var mismatch in foundMismatches)
            {
                descBuilder.Append(@"    ");
                // The record arguments are the module name, this server's version and then the
                // primary's version.
                descBuilder.AppendFormat(Resources.ApAw_EngineModuleVersionMismatchRecord, mismatch.Item1.ModuleName, mismatch.Item1.Version, mismatch.Item2);
                descBuilder.AppendLine();
            }
            return DiagnosticStatus.Failure;
        }
        #endregion
        #endregion
    }
}
