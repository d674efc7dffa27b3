/*
 * Runs install and upgrade checks for a deployment of a main server, additional pollers and
 * additional websites. The checks cover whether the primary engine can be reached, a beta-blocker
 * database setting, whether OS and .NET versions agree across servers, how many primary rows the
 * Engines and Websites tables hold, and whether module versions match the primary engine. Each
 * public method carrying the Diagnostic attribute returns an IDiagnosticResult, and that attribute
 * chooses the engines, scenarios, priority, timeout and dependencies it runs under. The OS and
 * .NET checks probe servers in parallel, with each probe bounded by a 10-second wait, and gather
 * results into collections that are guarded by locking the dictionary. The module checks build a
 * name-to-version cache from the primary engine, compare each other server against it through
 * CheckInstalledModules, and turn the differences into text and a status with
 * AnalyzeModuleDifferences.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;
using ValteMex.Data.SQL;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Core.Helpers;
using ValteMex.Orion.ActiveDiagnostics.Engine.Suites.HighAvailability;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites
{
    /// <summary>
    /// Success, Warning and Failure are called unqualified and are not defined in this class, so
    /// they come from the DiagnosticSuite base; every check here builds its result through them or
    /// through a DiagnosticResult initializer.
    /// </summary>
    [DiagnosticSuite(typeof(Resources), "ApAwDiagnosticSuiteName")]
    public class PollerAndWebsiteDiagnosticSuite : DiagnosticSuite
    {
        /// <summary>
        /// Runs on the main server, additional pollers and additional websites during install and
        /// upgrade, with priority 1.
        /// </summary>
        [Diagnostic(typeof(Resources), "EngineIpCheck", EngineOptions = Common.ExecutionContext.SuiteExecutionEngineOptions.Main |
                                                                   Common.ExecutionContext.SuiteExecutionEngineOptions.AdditionalPoller |
                                                                   Common.ExecutionContext.SuiteExecutionEngineOptions.AdditionalWebsite,
        ExecutionOptions = SuiteExecutionScenarioOptions.Install | SuiteExecutionScenarioOptions.Upgrade,
        Priority = 1)]
        public IDiagnosticResult EngineIpCheck()
        {
            // A null engine list is treated as a failure to list engines; an empty list falls
            // through to the missing-main case below.
            var allEngines = EngineHelper.GetAllEngines();
            if (allEngines == null)
            {
                return Failure(Resources.EngineIpCheckCannotListEngines);
            }

            // If more than one engine reports IsPrimaryServerType, the first one in enumeration
            // order is used.
            var mainEngine = allEngines.ToList().FirstOrDefault(e => e.IsPrimaryServerType);
            if (mainEngine == null)
            {
                return Failure(Resources.EngineIpCheckCannotFindMain);
            }

            // On the main server itself the machine name matches (ignoring case), so no ping is
            // sent and the check succeeds at once.
            if (!Environment.MachineName.Equals(mainEngine.ServerName, StringComparison.InvariantCultureIgnoreCase))
            {
                try
                {
                    // A single Ping instance serves both probes and is disposed when they finish
                    // or when one of them returns early.
                    using (var ping = new Ping())
                    {
                        // The IP address is probed before the server name; an empty or null
                        // address skips this probe without failing.
                        if (!string.IsNullOrEmpty(mainEngine.IpAddress))
                        {
                            // Send uses the default timeout; any status other than Success fails
                            // the check, and the address is appended to the explanation.
                            var ipReplay = ping.Send(mainEngine.IpAddress);
                            if ((ipReplay == null) || (ipReplay.Status != IPStatus.Success))
                            {
                                return new DiagnosticResult
                                {
                                    CurrentStatus = DiagnosticStatus.Failure,
                                    Explanation = Resources.EngineIpCheckFailedIps + mainEngine.IpAddress,
                                    Resolution = Resources.EngineIpCheckFailure,
                                    KnowledgeBaseId = "MT109819"
                                };
                            }
                        }
                        // The name probe needs name resolution as well as reachability, so it can
                        // fail even after the IP probe has succeeded.
                        if (!string.IsNullOrEmpty(mainEngine.ServerName))
                        {
                            var serverReplay = ping.Send(mainEngine.ServerName);
                            if ((serverReplay == null) || (serverReplay.Status != IPStatus.Success))
                            {
                                return new DiagnosticResult
                                {
                                    CurrentStatus = DiagnosticStatus.Failure,
                                    Explanation = Resources.EngineIpCheckFailedMachineName + mainEngine.ServerName,
                                    Resolution = Resources.EngineIpCheckFailure,
                                    KnowledgeBaseId = "MT109819"
                                };
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception from either probe, such as a PingException from Send, yields a
                    // failure that has a resolution but no explanation.
                    return new DiagnosticResult
                    {
                        CurrentStatus = DiagnosticStatus.Failure,
                        Resolution = Resources.EngineIpCheckFailureError
                    };
                }
            }
            // Reached on the main server, or when both probes passed or were skipped because their
            // values were empty.
            return Success(Resources.EngineIpCheckSuccess);
        }

        [Diagnostic(typeof(Resources), "RtmOrBetaVersionInstalledCheck", EngineOptions = Common.ExecutionContext.SuiteExecutionEngineOptions.Main |
                                                                                       Common.ExecutionContext.SuiteExecutionEngineOptions.AdditionalPoller |
                                                                                       Common.ExecutionContext.SuiteExecutionEngineOptions.AdditionalWebsite,
        ExecutionOptions = SuiteExecutionScenarioOptions.Install | SuiteExecutionScenarioOptions.Upgrade)]
        public IDiagnosticResult RtmOrBetaVersionInstalledCheck(ISuiteExecutionContext context)
        {
            // A null context has no scenario or engine kind to choose from, so the call is
            // rejected instead of guessed.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // Only the Upgrade scenario counts as an update; install and any other scenario pass
            // false, which turns a beta result into a failure rather than a warning.
            var updateScenario = (context.Scenario == SuiteExecutionScenario.Upgrade);
            // The engine kind only selects the server-type label placed in the message; any other
            // engine kind is reported as a skipped success.
            if (context.Engine == SuiteExecutionEngine.Main) return GetRtmOrBetaCheckResult(updateScenario, Resources.ApAw_serverTypePrimary);
            if (context.Engine == SuiteExecutionEngine.AdditionalPoller) return GetRtmOrBetaCheckResult(updateScenario, Resources.ApAw_serverTypeAdditional);
            if (context.Engine == SuiteExecutionEngine.AdditionalWebsite) return GetRtmOrBetaCheckResult(updateScenario, Resources.ApAw_serverTypeWebsite);
            return Success(Resources.RTMorBetaVersionInstalledCheck_Skipped);
        }

        /// <summary>
        /// Runs only on the main server, during install and upgrade, with a 30-second timeout.
        /// </summary>
        [Diagnostic(typeof(Resources), "OSOnEnginesMatchCheck",
            EngineOptions = Common.ExecutionContext.SuiteExecutionEngineOptions.Main,
            KnowledgeBaseId = "MT129935",
            ExecutionOptions = SuiteExecutionScenarioOptions.Install | SuiteExecutionScenarioOptions.Upgrade,
            Priority = 3,
            Timeout = 30000)]
        public IDiagnosticResult OsInstalledCheck()
        {
            var kbaId = "MT129935";
            // The list is ordered by server id before being split in CheckOs, which fixes the
            // order of the listed servers that have no OS entry.
            var servers = OrionServerHelper.GetOrionServers().OrderBy(server => server.OrionServerId).ToList();
            if (servers.Count == 0) // just precaution, there should be always at least main poller
                return new DiagnosticResult { CurrentStatus = DiagnosticStatus.Failure, Explanation = Resources.OSOnEnginesMatchCheck_Fail, KnowledgeBaseId = kbaId };
            // With a single server there is nothing to compare, so it succeeds without probing.
            if (servers.Count == 1)
                return Success(Resources.OSOnEnginesMatchCheck_OneEngine);

            StringBuilder data = new StringBuilder();
            // The leading blank line makes the server listing begin on its own line under the
            // check's message.
            data.AppendLine();
            // CheckOs returns true on an OS mismatch, which becomes a warning; either way the same
            // listing is the explanation.
            if (CheckOs(servers, data))
            {
                return new DiagnosticResult { CurrentStatus = DiagnosticStatus.Warning, Explanation = data.ToString(), KnowledgeBaseId = kbaId };
            }
            return Success(data.ToString());
        }

        [Diagnostic(typeof(Resources), "DotNetInstalledCheck",
            EngineOptions = Common.ExecutionContext.SuiteExecutionEngineOptions.Main,
            ExecutionOptions = SuiteExecutionScenarioOptions.Install | SuiteExecutionScenarioOptions.Upgrade | SuiteExecutionScenarioOptions.NewServer,
            Priority = 3,
            Timeout = 30000, PreflightRole = PreflightSuiteRole.OrionServer)]
        public IDiagnosticResult DotNetInstalledCheck()
        {
            // A main poller in standby skips the check and reports success.
            if (HighAvailabilityHelper.IsMainPollerStandby())
            {
                return Success(Resources.DotNetInstalledCheck_Skip);
            }
            var servers = OrionServerHelper.GetOrionServers().OrderBy(server => server.OrionServerId).ToList();
            // Reuses the OS check's failure text when no servers are returned.
            if (servers.Count == 0) // just precaution, there should be always at least main poller
                return new DiagnosticResult { CurrentStatus = DiagnosticStatus.Failure, Explanation = Resources.OSOnEnginesMatchCheck_Fail };

            StringBuilder data = new StringBuilder();
            data.AppendLine();
            bool isAccessError;
            // A mismatch or an undetected version gives a warning; the resolution text depends on
            // whether at least one server's version could not be read and its agent was not alive.
            if (CheckNet(servers, data, out isAccessError))
            {
                return new DiagnosticResult
                {
                    CurrentStatus = DiagnosticStatus.Warning, Explanation =  data.ToString(),
                    Resolution = isAccessError ? Resources.DotNetInstalledAccessError_Resolution : Resources.DotNetInstalledCheck_Resolution,
                };
            }
            return Success(data.ToString());
        }

        /// <summary>
        /// Shared by the static probe helpers and the instance methods for error and trace output.
        /// </summary>
        private static readonly Log Log = new Log();

        /// <summary>
        /// Returns true when any server's .NET version is not exactly major 4, minor 8, or could
        /// not be determined; isAccessError reports whether a zero-major registry result came
        /// without a live agent.
        /// </summary>
        private static bool CheckNet(IReadOnlyCollection<OrionServerInfo> engines, StringBuilder dataSb, out bool isAccessError)
        {
            var netCheckError = false;
            var isMismatch = false;
            // dict maps each server to its detected version, and serversWithNetMajorZero collects
            // servers without a usable version; both are guarded by lock(dict).
            var dict = new Dictionary<OrionServerInfo, Version>();
            var serversWithNetMajorZero = new List<OrionServerInfo>();
            // Time in milliseconds that each server's probe is waited for before it counts as
            // undetected.
            int timeout = 10000;

            if (engines.Count > 0)
            {
                // Each parallel body starts a task and waits up to the timeout; a task that
                // overruns keeps running, so both the task and the timeout path check the
                // collections before adding anything.
                Parallel.ForEach(engines, server =>
                {
                    try
                    {
                        if (!Task.Run(() =>
                            {
                                // The remote registry read runs outside the lock, so slow servers
                                // are probed concurrently and only the bookkeeping is serialized.
                                Version version = DotNetHelper.GetVersionFromRegistry(server.ServerName);
                                lock (dict)
                                {
                                    // The timeout path may already have recorded this server, and
                                    // a late task must not add a duplicate key or a second list
                                    // entry.
                                    if (dict.ContainsKey(server) || serversWithNetMajorZero.Contains(server))
                                        return;
                                    // A major version of 0 is treated as the registry read
                                    // yielding no version.
                                    if (version.Major != 0)
                                    {
                                        dict.Add(server, version);
                                    }
                                    else
                                    {
                                        // Falls back to the agent's keep-alive: a fresh keep-alive
                                        // from an agent at version 2.4 or later is taken as
                                        // evidence of .NET 4.8.
                                        if (!IsNet48SwaAlive(server))
                                        {
                                            serversWithNetMajorZero.Add(server);
                                            // Only this path sets the access-error flag; timeouts
                                            // and exceptions leave servers undetected without
                                            // setting it.
                                            netCheckError = true;
                                        }
                                        else
                                        {
                                            dict.Add(server, new Version(4, 8));
                                        }
                                    }
                                }

                            }).Wait(timeout))
                        {
                            // The wait timed out, so the server is marked undetected unless the
                            // task recorded it in the meantime.
                            lock (dict)
                                if (!dict.ContainsKey(server) && !serversWithNetMajorZero.Contains(server))
                                    serversWithNetMajorZero.Add(server);
                        }
                    }
                    catch (Exception)
                    {
                        // Wait throws an AggregateException when the task faulted; the server is
                        // left unrecorded here and is added by the loop below.
                        Log.ErrorFormat("Could not get .NET version for {0}", server.ServerName);
                    }
                });
            }

            // After the parallel pass every engine is in exactly one of the two collections,
            // including those whose probe threw.
            foreach (var serverToCheck in engines)
            {
                if (!dict.ContainsKey(serverToCheck) && !serversWithNetMajorZero.Contains(serverToCheck))
                    serversWithNetMajorZero.Add(serverToCheck);
            }

            // For example, versions {4.8, 4.7.2} give a mismatch, {4.8, 4.8} with no undetected
            // server do not, and any undetected server forces a mismatch.
            if (dict.Values.Any(v => (v.Major != 4 || v.Minor != 8)) || serversWithNetMajorZero.Any())
                isMismatch = true;

            StringBuilder accessErrorBuilder = new StringBuilder();
            if (isMismatch)
            {
                if (netCheckError)
                {
                    // The comma-joined names cover every undetected server, including those that
                    // timed out or threw, not only those that set the flag.
                    accessErrorBuilder.Append(string.Join(", ", serversWithNetMajorZero.Select(s => s.ServerName)));
                }
                // The message is filled with the joined names only when the access-error flag is
                // set; otherwise the generic mismatch text is used.
                dataSb.AppendLine(netCheckError ? string.Format(Resources.DotNetInstalledCheckAccessError_Info, accessErrorBuilder) : Resources.DotNetInstalledCheck_Info);
                dataSb.AppendLine();
            }

            // The per-server listing is written only when there was no access error;
            // accessErrorBuilder is still empty at this point because it is filled only when the
            // flag is set.
            if (!netCheckError)
            {
                accessErrorBuilder.AppendLine(Resources.OSOnEnginesMatchCheck_ListNet);
                string template = "Server: {0}, .NET: {1}";
                foreach (var s in dict.Keys)
                {
                    accessErrorBuilder.AppendLine(string.Format(template, s.ServerName, dict[s]));
                }
                // Undetected servers follow the detected ones and show the can-not-detect text in
                // place of a version.
                foreach (var s in serversWithNetMajorZero)
                {
                    accessErrorBuilder.AppendLine(string.Format(template, s.ServerName, Resources.OSOnEnginesMatchCheck_CanNotDetect));
                }
                dataSb.AppendLine(accessErrorBuilder.ToString());
            }
            // Set after all parallel work has finished, so the flag is final when it is returned.
            isAccessError = netCheckError;

            return isMismatch;
        }

        /// <summary>
        /// Returns true only when at least two servers report OS strings and those strings are not
        /// all equal; unlike CheckNet, undetected servers never cause a mismatch.
        /// </summary>
        private static bool CheckOs(List<OrionServerInfo> servers, StringBuilder dataSb)
        {
            var isMismatch = false;
            var dict = new Dictionary<OrionServerInfo, string>();
            var serversWithoutVersion = new List<OrionServerInfo>();

            // The lookup key is whether IpAddress is empty: serversToCheckIfOsMatch receives
            // servers with no address and is never probed, while serversWithoutIp receives servers
            // that have one and is the list probed below.
            var lookup = servers.ToLookup(e => string.IsNullOrEmpty(e.IpAddress));
            List<OrionServerInfo> serversToCheckIfOsMatch = lookup[true].ToList();
            List<OrionServerInfo> serversWithoutIp = lookup[false].ToList();
			// Time in milliseconds that each server's OS probe is waited for.
			int timeout = 10000;

            if (serversWithoutIp.Count > 0)
            {
				Parallel.ForEach(serversWithoutIp, server =>
                {
                    try
                    {
                        if (!Task.Run(() =>
						{
							// Node data is tried first and WMI only when that yields nothing; both
							// calls run outside the lock.
							string osVersion = OrionServerHelper.GetOsVersionFromNodesData(server);
							if (string.IsNullOrEmpty(osVersion))
								osVersion = OrionServerHelper.GetOsVersionFromWmi(server);

							lock (dict)
							{
								// Guards against the timeout path having recorded the server
								// before this task finished.
								if (dict.ContainsKey(server) || serversWithoutVersion.Contains(server))
									return;
								if (!string.IsNullOrEmpty(osVersion))
								{
									dict.Add(server, osVersion);
								}
								else
								{
									serversWithoutVersion.Add(server);
								}
							}

						}).Wait(timeout))
                        {
                            // The wait timed out, so the server is recorded as undetected unless
                            // its task already stored a result.
                            lock (dict)
                                if (!dict.ContainsKey(server) && !serversWithoutVersion.Contains(server))
                                    serversWithoutVersion.Add(server);
                        }
                    }
                    catch (Exception)
                    {
                        // A faulted task surfaces here through Wait; the server stays unrecorded
                        // until the merge loop below.
                        Log.ErrorFormat("Could not get OS version for {0}", server.ServerName);
                    }
                });

                // The comparison is ordinal string inequality, and the first OS value already
                // decides it: for {"A", "A", "B"}, "B" differs from "A", so the result is true.
                if (dict.Count > 1)
                {
                    foreach (var os in dict.Values)
                    {
                        if (dict.Values.Any(v => v != os))
                        {
                            isMismatch = true;
                            break;
                        }
                    }
                }
            }
            // merge them since there is no difference in following processing
            foreach (var serverToCheck in serversWithoutIp)
            {
                // Servers whose probe threw are in neither collection yet, so they are added to
                // the undetected list here.
                if (!dict.ContainsKey(serverToCheck) && !serversWithoutVersion.Contains(serverToCheck))
                    serversWithoutVersion.Add(serverToCheck);
            }

            // generate protocol
            var data = new StringBuilder(Resources.OSOnEnginesMatchCheck_List);
            data.AppendLine();
            // Rows list the server id as well as the name, because undetected servers show the
            // same OS text and are told apart by id.
            var template = "Id: {0}, Server: {1}, OS: {2}";

            // Servers with a detected OS are listed first, then probed servers without a result,
            // then servers that had no IP address and were never probed.
            foreach (var s in dict.Keys)
            {
                data.AppendLine(string.Format(template, s.OrionServerId, s.ServerName, dict[s]));
            }

            foreach (var s in serversWithoutVersion)
            {
                data.AppendLine(string.Format(template, s.OrionServerId, s.ServerName, Resources.OSOnEnginesMatchCheck_CanNotDetect));
            }

            foreach (var s in serversToCheckIfOsMatch)
            {
                data.AppendLine(string.Format(template, s.OrionServerId, s.ServerName, Resources.OSOnEnginesMatchCheck_CanNotDetect));
            }

            // The listing goes into the caller's builder after its leading blank line, whatever
            // the mismatch result.
            dataSb.AppendLine(data.ToString());
            return isMismatch;
        }

        /// <summary>
        /// A non-beta database yields success; a beta database yields a warning on upgrade and a
        /// failure otherwise, with the server-type label placed in the message.
        /// </summary>
        private IDiagnosticResult GetRtmOrBetaCheckResult(bool updateScenario, string engine)
        {
            if (!IsInstalledBetaVersion())
                return Success(string.Format(Resources.RTMVersionInstalled, engine));
            return updateScenario ? Warning(string.Format(Resources.BetaVersionInstalled, engine)) : Failure(string.Format(Resources.BetaVersionInstalled, engine));
        }

        /// <summary>
        /// Only an integer value of exactly 1 counts as beta; a missing row or a NULL value reads
        /// as 0 and gives false.
        /// </summary>
        private static bool IsInstalledBetaVersion()
        {
            var settingValue = 0;

            using (var cmd = SqlHelper.GetTextCommand(@"select CurrentValue from Settings where SettingID = 'Database-Beta-Blocker'"))
            using (var reader = SqlHelper.ExecuteReader(cmd))
            {
                if (reader.Read())
                    settingValue = reader.IsDBNull(0) ? 0 : Convert.ToInt32(reader.GetValue(0));
            }

            return (settingValue == 1);
        }

        /// <summary>
        /// Runs on any engine once the database latency check has run, and passes only when exactly
        /// one engine row has ServerType 'Primary'.
        /// </summary>
        [Diagnostic(typeof(Resources), "QuantityOfPrimaryPollersCheck", EngineOptions = SuiteExecutionEngineOptions.AnyEngine,
            ExecutionOptions = SuiteExecutionScenarioOptions.Install | SuiteExecutionScenarioOptions.Upgrade,
            DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck")]
        public IDiagnosticResult QuantityOfPrimaryPollersCheck()
        {
            using (SqlConnection connection = DatabaseFunctions.CreateConnection())
            {
                using (SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM Engines WHERE ServerType = 'Primary'", connection))
                {
                    // COUNT(*) returns an int, so the cast matches the scalar type; zero primaries
                    // or two primaries both fail.
                    var result = (int)cmd.ExecuteScalar();
                    if (result != 1)
                    {
                        return new DiagnosticResult
                        {
                            CurrentStatus = DiagnosticStatus.Failure,
                            Explanation = Resources.QuantityOfPrimaryPollersCheck_Failure,
                            Resolution = Resources.QuantityOfPrimaryPollersCheck_Resolution,
                            KnowledgeBaseId = "MT34603"
                        };
                    }
                    else
                        return Success(Resources.QuantityOfPrimaryPollersCheck_Success);
                }
            }
        }

        /// <summary>
        /// Same rule for websites: exactly one row with Type 'Primary' must exist, or the check
        /// fails.
        /// </summary>
        [Diagnostic(typeof(Resources), "QuantityOfPrimaryWebsitesCheck", EngineOptions = SuiteExecutionEngineOptions.AnyEngine,
            ExecutionOptions = SuiteExecutionScenarioOptions.Install | SuiteExecutionScenarioOptions.Upgrade,
            DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck")]
        public IDiagnosticResult QuantityOfPrimaryWebsitesCheck()
        {
            using (SqlConnection connection = DatabaseFunctions.CreateConnection())
            {
                using (SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM Websites WHERE Type = 'Primary'", connection))
                {
                    var result = (int)cmd.ExecuteScalar();
                    if (result != 1)
                    {
                        return new DiagnosticResult
                        {
                            CurrentStatus = DiagnosticStatus.Failure,
                            Explanation = Resources.QuantityOfPrimaryWebsitesCheck_Failure,
                            Resolution = Resources.QuantityOfPrimaryWebsitesCheck_Resolution
                        };
                    }
                    else
                        return Success(Resources.QuantityOfPrimaryWebsitesCheck_Success);
                }
            }
        }

        /// <summary>
        /// Runs on the main server during upgrade and compares every additional poller and website
        /// against the primary engine's modules.
        /// </summary>
        [Diagnostic(typeof(Resources), "ApAwModuleMismatchTestName", Priority = 2, ExecutionOptions = SuiteExecutionScenarioOptions.Upgrade, PreflightRole = PreflightSuiteRole.OrionServerUpgrade, DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck", EngineOptions = SuiteExecutionEngineOptions.Main )]
        public IDiagnosticResult ModuleMismatch(ISuiteExecutionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            return VerifyModuleMismatchForAllPollersAndWebSites();
        }

        /// <summary>
        /// Runs on the main server or an additional poller during upgrade and compares only the
        /// engine the check runs on.
        /// </summary>
        [Diagnostic(typeof(Resources), "ApModuleMismatchTestName", Priority = 2, ExecutionOptions = SuiteExecutionScenarioOptions.Upgrade, DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck", EngineOptions = SuiteExecutionEngineOptions.Main | SuiteExecutionEngineOptions.AdditionalPoller)]
        public IDiagnosticResult ModuleMismatchPoller(ISuiteExecutionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            return VerifyModulesMismatchForCurrentPoller();
        }

        /// <summary>
        /// Runs on additional websites during upgrade and compares only the current website.
        /// </summary>
        [Diagnostic(typeof(Resources), "AwModuleMismatchTestName", Priority = 2, ExecutionOptions = SuiteExecutionScenarioOptions.Upgrade, DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck", EngineOptions = SuiteExecutionEngineOptions.AdditionalWebsite)]
        public IDiagnosticResult ModuleMismatchWebsite(ISuiteExecutionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            return VerifyModulesMismatchForCurrentWebSite();
        }

        /// <summary>
        /// Returns success early when there are no additional pollers or websites; otherwise every
        /// server's section is appended to one explanation.
        /// </summary>
        private IDiagnosticResult VerifyModuleMismatchForAllPollersAndWebSites()
        {
            var mainEngine = EngineHelper.GetPrimaryEngine();
            if (mainEngine != null)
            {
                var additionalPollers = new List<EngineInfo>(EngineHelper.GetAdditionalEngines());
                var websites = new List<WebSiteInfo>(WebSiteHelper.GetAdditionalWebSites());
                if (additionalPollers.Count == 0 && websites.Count == 0)
                {
                    return Success(Resources.ApAw_OnlyPrimaryEngineInstalled);
                }

                var mainModuleProvider = ModulesInfoProviderFactory.Create(mainEngine);
                var mainEngineModules = mainModuleProvider.GetInstalledModulesInfo();
                if (mainEngineModules == null)
                {
                    // A null primary module list means there is nothing to compare against, so the
                    // whole check fails and names the primary server.
                    var result = Failure(Resources.ApAw_FailedToObtainPrimaryModuleList, mainEngine.ServerName);
                    result.Resolution = Resources.ApAw_GeneralApiResolition;
                    return result;
                }

                // Module names are the keys, so duplicate names from the primary provider make
                // ToDictionary throw.
                var primaryModuleCache = mainEngineModules.ToDictionary(m => m.ModuleName, m => m.Version);

                // The status starts as Success and is only ever lowered to Failure; a Warning from
                // AnalyzeModuleDifferences, meaning a server's module list was unavailable, is
                // also turned into Failure here.
                var diagResult = new DiagnosticResult { DisplayName = Resources.ApAw_ModuleVersionMismatchHeader, CurrentStatus = DiagnosticStatus.Success };
                var desc = new StringBuilder();

                foreach (var additionalServer in additionalPollers)
                {
                    var moduleProvider = ModulesInfoProviderFactory.Create(additionalServer);
                    var foundMismatches = CheckInstalledModules(moduleProvider, additionalServer.ServerName, primaryModuleCache);
                    // Each server's section is appended to desc whatever its status, so the
                    // explanation covers every server in order: pollers first, then websites.
                    if (AnalyzeModuleDifferences(additionalServer.ServerName, EngineHelper.ServerTypeDescription(additionalServer), foundMismatches, desc) != DiagnosticStatus.Success)
                    {
                        diagResult.CurrentStatus = DiagnosticStatus.Failure;
                    }
                }

                foreach (var webSite in websites)
                {
                    var moduleProvider = ModulesInfoProviderFactory.Create(webSite);
                    var foundMismatches = CheckInstalledModules(moduleProvider, webSite.ServerName, primaryModuleCache);
                    if (AnalyzeModuleDifferences(webSite.ServerName, Resources.ApAw_serverTypeWebsite, foundMismatches, desc) != DiagnosticStatus.Success)
                    {
                        diagResult.CurrentStatus = DiagnosticStatus.Failure;
                    }
                }

                diagResult.Explanation = desc.ToString();
                // A resolution is added only on failure, so a successful result carries no
                // resolution text.
                if (diagResult.CurrentStatus == DiagnosticStatus.Failure && string.IsNullOrEmpty(diagResult.Resolution))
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
        /// Each prerequisite in turn, the primary engine, its module list and then the current
        /// engine, gets its own failure message with the general resolution when it is missing.
        /// </summary>
        private IDiagnosticResult VerifyModulesMismatchForCurrentPoller()
        {
            var mainEngine = EngineHelper.GetPrimaryEngine();
            if (mainEngine != null)
            {
                var mainModuleProvider = ModulesInfoProviderFactory.Create(mainEngine);
                var mainEngineModules = mainModuleProvider.GetInstalledModulesInfo();
                if (mainEngineModules != null)
                {
                    var primaryModuleCache = mainEngineModules.ToDictionary(m => m.ModuleName, m => m.Version);

                    var currentEngine = EngineHelper.GetCurrentEngine();

                    if (currentEngine != null)
                    {
                        var desc = new StringBuilder();
                        var moduleProvider = ModulesInfoProviderFactory.Create(currentEngine);
                        var foundMismatches = CheckInstalledModules(moduleProvider, currentEngine.ServerName, primaryModuleCache);
                        var diagStatus = AnalyzeModuleDifferences(currentEngine.ServerName, EngineHelper.ServerTypeDescription(currentEngine), foundMismatches, desc);
                        // The status from AnalyzeModuleDifferences is used as is, so an
                        // unavailable module list stays a Warning here instead of becoming a
                        // Failure.
                        var result = new DiagnosticResult { DisplayName = Resources.ApAw_ModuleVersionMismatchHeader, Explanation = desc.ToString(), CurrentStatus = diagStatus };

                        if (result.CurrentStatus == DiagnosticStatus.Failure && string.IsNullOrEmpty(result.Resolution))
                        {
                            result.Resolution = Resources.ApAw_EngineOutOfDateResolition;
                        }

                        return result;
                    }

                    var failure = Failure(Resources.ApAw_FailedToObtainCurrentEngine);
                    failure.Resolution = Resources.ApAw_GeneralApiResolition;
                    return failure;
                }

                var moduleListFailure = Failure(Resources.ApAw_FailedToObtainPrimaryModuleList, mainEngine.ServerName);
                moduleListFailure.Resolution = Resources.ApAw_GeneralApiResolition;
                return moduleListFailure;
            }

            var engineFailure = Failure(Resources.ApAw_FailedToObtainPrimaryEngine);
            engineFailure.Resolution = Resources.ApAw_GeneralApiResolition;
            return engineFailure;
        }

        /// <summary>
        /// Follows the same nesting as the poller variant but resolves the current website and
        /// labels it with the website server type.
        /// </summary>
        private IDiagnosticResult VerifyModulesMismatchForCurrentWebSite()
        {
            var mainEngine = EngineHelper.GetPrimaryEngine();
            if (mainEngine != null)
            {
                var mainModuleProvider = ModulesInfoProviderFactory.Create(mainEngine);
                var mainEngineModules = mainModuleProvider.GetInstalledModulesInfo();
                if (mainEngineModules != null)
                {
                    var primaryModuleCache = mainEngineModules.ToDictionary(m => m.ModuleName, m => m.Version);

                    var webSite = WebSiteHelper.GetCurrentWebSite();

                    if (webSite != null)
                    {
                        var desc = new StringBuilder();
                        var moduleProvider = ModulesInfoProviderFactory.Create(webSite);
                        var foundMismatches = CheckInstalledModules(moduleProvider, webSite.ServerName, primaryModuleCache);
                        var diagStatus = AnalyzeModuleDifferences(webSite.ServerName, Resources.ApAw_serverTypeWebsite, foundMismatches, desc);
                        // A Warning stays a Warning here as well; only a real version mismatch
                        // adds the out-of-date resolution.
                        var result = new DiagnosticResult { DisplayName = Resources.ApAw_ModuleVersionMismatchHeader, Explanation = desc.ToString(), CurrentStatus = diagStatus };

                        if (result.CurrentStatus == DiagnosticStatus.Failure && string.IsNullOrEmpty(result.Resolution))
                        {
                            result.Resolution = Resources.ApAw_EngineOutOfDateResolition;
                        }

                        return result;
                    }

                    var failure = Failure(Resources.ApAw_FailedToObtainCurrentWebsite);
                    failure.Resolution = Resources.ApAw_GeneralApiResolition;
                    return failure;
                }

                var moduleListFailure = Failure(Resources.ApAw_FailedToObtainPrimaryModuleList, mainEngine.ServerName);
                moduleListFailure.Resolution = Resources.ApAw_GeneralApiResolition;
                return moduleListFailure;
            }

            var engineFailure = Failure(Resources.ApAw_FailedToObtainPrimaryEngine);
            engineFailure.Resolution = Resources.ApAw_GeneralApiResolition;
            return engineFailure;
        }

        /// <summary>
        /// Returns null when the server's module list is unavailable; otherwise returns pairs of
        /// the server's module and the primary's version for modules present on both sides with
        /// differing versions.
        /// </summary>
        private ICollection<Tuple<ModuleInfo, Version>> CheckInstalledModules(IModulesInfoProvider moduleInfoProvider,
            string serverName, IDictionary<string, Version> primaryModuleCache)
        {
            if (Log.IsTraceEnabled)
            {
                Log.TraceFormat("Found poller/server for version check: (ServerName={0})", serverName);
            }

            // Modules found only on the server or only on the primary are ignored, so missing
            // modules never count as mismatches.
            var modules = moduleInfoProvider.GetInstalledModulesInfo();
            if (modules != null)
            {
                var foundMismatches = new List<Tuple<ModuleInfo, Version>>();
                foreach (var module in modules)
                {
                    Version primaryVersion;
                    // For example, primary {Core 2.0, Net 1.5} against server {Core 2.0, Net 1.4,
                    // Extra 1.0} yields one pair, Net 1.4 with 1.5.
                    if (primaryModuleCache.TryGetValue(module.ModuleName, out primaryVersion))
                    {
                        if (Log.IsTraceEnabled)
                        {
                            Log.TraceFormat("Poller/website version check: (ServerName={0}, Module={1}, Version={2}, Main Version={3})", serverName, module.ModuleName, module.Version, primaryVersion);
                        }

                        // Version.Equals compares every component, so 1.4 and 1.4.0 count as
                        // different because the undefined build number is -1, not 0.
                        if (!primaryVersion.Equals(module.Version))
                        {
                            foundMismatches.Add(new Tuple<ModuleInfo, Version>(module, primaryVersion));
                        }
                    }
                }

                return foundMismatches;
            }

            return null;
        }

        /// <summary>
        /// Appends a header for the server and then one of three outcomes: a null list gives
        /// Warning, an empty list gives Success, and any mismatch gives Failure with one indented
        /// line per module.
        /// </summary>
        private static DiagnosticStatus AnalyzeModuleDifferences(string serverName, string serverTypeDesc, ICollection<Tuple<ModuleInfo, Version>> foundMismatches, StringBuilder descBuilder)
        {
            var dif = DiagnosticStatus.Success;
            descBuilder.AppendFormat(Resources.ApAw_EngineHeader, serverTypeDesc, serverName);
            descBuilder.AppendLine();

            if (foundMismatches == null)
            {
                // The two-space indent places the failure note under the server header.
                descBuilder.Append("  ");
                descBuilder.AppendLine(Resources.ApAw_EngineModuleListFailure);
                dif = DiagnosticStatus.Warning;
            }
            else if (foundMismatches.Count == 0)
            {
                descBuilder.AppendLine(Resources.ApAw_EngineAllModulesMatch);
            }
            else
            {
                descBuilder.AppendLine(Resources.ApAw_EngineOutOfDateModulesHeader);
                foreach (var mismatch in foundMismatches)
                {
                    // Each record shows the module name, the server's version and then the
                    // primary's version, indented four spaces.
                    descBuilder.Append("    ");
                    descBuilder.AppendFormat(Resources.ApAw_EngineModuleVersionMismatchRecord, mismatch.Item1.ModuleName, mismatch.Item1.Version, mismatch.Item2);
                    descBuilder.AppendLine();
                }
                dif = DiagnosticStatus.Failure;
            }

            return dif;
        }

        /// <summary>
        /// Returns true only when SwaVersion parses, is at least 2.4, and the last keep-alive is
        /// under three minutes old; an unparseable or older version gives false.
        /// </summary>
        private static bool IsNet48SwaAlive(OrionServerInfo server)
        {
            if (Version.TryParse(server.SwaVersion, out var swaVersion))
            {
                if (swaVersion >= new Version(2, 4))
                {
                    //the SWA on this node may not yet updated to 2.4, which reports KeepAlive since then
                    var lastKeepAlive = server.SwaKeepAlive;
                    // The subtraction treats SwaKeepAlive as UTC; a keep-alive two minutes old
                    // gives 2 < 3 and so true, and one three or more minutes old gives false.
                    TimeSpan difference = DateTime.UtcNow - lastKeepAlive;
                    return difference.TotalMinutes < 3;
                }
            }
            return false;
        }
    }
}
