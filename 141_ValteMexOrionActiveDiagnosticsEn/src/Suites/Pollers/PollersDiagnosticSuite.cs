/*
 * Runs polling-engine health checks and turns what each one finds into a DiagnosticResult, keeping
 * per-engine child results only when they are not Success. The engine list is read through the
 * information-service query in GetEnginesFromSwis into the nested Engine class. The elements check
 * first fills each Engine's ElementsCount through per-module queries, then compares the counts
 * with per-engine and install-wide limits. The port checks count this host's active TCP
 * connections by state and list the busiest remote addresses. The latency check connects over TCP
 * from this host to every other engine, one engine at a time, using the configured failure
 * threshold as the connect timeout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using ValteMex.InformationService.InformationServiceClient;
using ValteMex.Data.SQL;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Models;
using Resources = ValteMex.Orion.ActiveDiagnostics.Strings.Resources;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.Pollers
{
    /// <summary>
    /// Pollers diagnostic checks purposed to detect Polling Engine status and polling rate, SWQL query limitations, port exhaustion.
    /// </summary>
    [DiagnosticSuite(typeof(Resources), "LIBCODE_RB0_01",
        EngineOptions = SuiteExecutionEngineOptions.DiagnosticEngineOnly)]
    public class PollersDiagnosticSuite : CRLDiagnosticSuiteBase
    {
        /// <summary>
        /// Polling engine completion and rate.
        /// </summary>
        /// <returns>IDiagnosticResult</returns>
        [Diagnostic(typeof(Resources), "LIBCODE_RB0_02",
            ExecutionOptions = SuiteExecutionScenarioOptions.All, DependsOn = "SWISDiagnosticSuite.VerifySwisV3Connections", EngineOptions = SuiteExecutionEngineOptions.WmiRequired, Priority = 2, IsEocModeApplicable = false)]
        public IDiagnosticResult CheckPollingCompletion()
        {
            // The parent is marked Success only when at least one engine was read and every engine
            // passed, so with no engines the status stays as the new DiagnosticResult sets it.
            DiagnosticResult diagnosticResult;
            var config = ConfigHelper.GetSuiteConfig<PollersDiagnosticSuiteConfig>();
            // A missing suite config ends the check before any query runs, returning a failure
            // that names this suite type and the config type.
            if (config == null) return SuiteConfigFailed();
            try
            {
                var results = new List<IDiagnosticResult>();
                // Any exception from the engine query or the per-engine checks goes to the catch
                // below and becomes a single failure carrying the exception message.
                var engines = GetEnginesFromSwis();

                foreach (Engine engine in engines)
                {
                    var result = GetPollingCompletionResult(engine, config);
                    // Passing engines are dropped, so the children list only the engines that need
                    // attention.
                    if (result.CurrentStatus != DiagnosticStatus.Success) results.Add(result);
                }

                diagnosticResult = new DiagnosticResult { ChildResults = results.ToArray() };
                if (engines.Count > 0 && results.Count == 0)
                {
                    diagnosticResult.CurrentStatus = DiagnosticStatus.Success;
                    diagnosticResult.Explanation = Resources.PollerCheckSuccess;
                }
            }
            catch (Exception ex)
            {
                diagnosticResult = Failure(Resources.LIBCODE_RB0_10, ex.Message);
                Log.Error("Diagnostic failed", ex);
            }

            return diagnosticResult;
        }

        /// <summary>
        /// KB article number set on polling-rate warnings, both on each engine's child and on the
        /// parent result.
        /// </summary>
        private const int PollingRateWarnKbNumber = 3227;
        /// <summary>
        /// KB id attached to the elements-limitation summary and also to non-success latency
        /// results.
        /// </summary>
        private const string ElementsLimitationKbId = "MT34656";
        /// <summary>
        /// Established-connection count at or above which the WMI port check warns, so exactly
        /// 10000 connections warn and 9999 pass.
        /// </summary>
        private const int MaxEstablishedConnectionsCount = 10000;
        /// <summary>
        /// TIME_WAIT connection count at or above which the agent port check warns.
        /// </summary>
        private const int MaxTimeWaitConnectionsCount = 10000;
        /// <summary>
        /// Maximum number of remote addresses listed, busiest first, in a port-exhaustion
        /// explanation.
        /// </summary>
        private const int TopExhaustingConnectionsCount = 15;
        /// <summary>
        /// Port the latency check connects to on each destination engine.
        /// </summary>
        private const int TcpPortNumber = 17777;

        /// <summary>
        /// Checks polling engine(s) polling rate.
        /// </summary>
        /// <returns>IDiagnosticResult</returns>
        [Diagnostic(typeof(Resources), "LIBCODE_RB0_03",
            ExecutionOptions = SuiteExecutionScenarioOptions.All, KnowledgeBaseId = "3227", DependsOn = "SWISDiagnosticSuite.VerifySwisV3Connections", EngineOptions = SuiteExecutionEngineOptions.WmiRequired, Priority = 2)]
        public IDiagnosticResult CheckPollingRate()
        {
            // Follows the same flow as CheckPollingCompletion. When the parent is not marked
            // Success and its computed status is not Success, it also attaches the polling-rate KB
            // number to the parent.
            DiagnosticResult diagnosticResult;
            var pollerSuiteConfig = ConfigHelper.GetSuiteConfig<PollersDiagnosticSuiteConfig>();
            if (pollerSuiteConfig == null) return SuiteConfigFailed();
            try
            {
                var results = new List<IDiagnosticResult>();
                var engines = GetEnginesFromSwis();

                foreach (Engine engine in engines)
                {
                    var result = GetPollingRateResult(engine, pollerSuiteConfig);
                    
                    if (result.CurrentStatus != DiagnosticStatus.Success)
                        results.Add(result);
                }

                diagnosticResult = new DiagnosticResult { ChildResults = results.ToArray() };
                if (engines.Count > 0 && results.Count == 0)
                {
                    diagnosticResult.CurrentStatus = DiagnosticStatus.Success;
                    diagnosticResult.Explanation = Resources.PollerCheckSuccess;
                }
                else if (diagnosticResult.GetComputedStatus() != DiagnosticStatus.Success)
                {
                    diagnosticResult.KnowledgeBaseArticleNumber = PollingRateWarnKbNumber;
                }
            }
            catch (Exception ex)
            {
                diagnosticResult = Failure(Resources.LIBCODE_RB0_10, ex.Message);
                Log.Error("Diagnostic failed", ex);
            }

            return diagnosticResult;
        }

        /// <summary>
        /// Checks number of elements which can be polled by one engine.
        /// </summary>
        /// <returns></returns>
        [Diagnostic(typeof(Resources), "LIBCODE_RB0_04",
            ExecutionOptions = SuiteExecutionScenarioOptions.All, DependsOn = "SWISDiagnosticSuite.VerifySwisV3Connections", EngineOptions = SuiteExecutionEngineOptions.WmiRequired, Priority = 2)]
        public IDiagnosticResult CheckElementsLimitations()
        {
            // Order matters here: the engines must be loaded and their ElementsCount filled by
            // FetchElementsCount before the per-engine and per-module comparisons read them.
            try
            {
                var results = new List<IDiagnosticResult>();
                var engines = GetEnginesFromSwis();
                // Each product config supplies a module name, a query and the per-engine and
                // per-install limits used below.
                var configs = ConfigHelper.GetPluginsConfig<ProductPollingDiagnosticConfig>();
                Log.InfoFormat("Loaded {0} product polling diagnostic configurations.", configs.Count);
                FetchElementsCount(engines, configs);
                // Maps a module name to its element count summed over all engines. For example,
                // two engines with 300 and 500 for one module give 800, which is checked against
                // that module's per-install limit.
                var totals = new Dictionary<string, int>();

                foreach (Engine engine in engines)
                {
                    // Returns one summary result per engine, and only non-Success summaries are
                    // kept as children.
                    var result = GetElementsPerPollerResult(engine, configs);
                    if (result.CurrentStatus != DiagnosticStatus.Success)
                    {
                        results.Add(result);
                    }

                    // Every counted module adds to the totals, including modules whose config name
                    // did not match in the per-engine check.
                    foreach (KeyValuePair<string, int> pair in engine.ElementsCount)
                    {
                        if (totals.ContainsKey(pair.Key))
                        {
                            totals[pair.Key] += pair.Value;
                        }
                        else
                        {
                            totals.Add(pair.Key, pair.Value);
                        }
                    }
                }

                // Install-wide results are added after the per-engine ones in the same child list.
                foreach (DiagnosticResult diagnosticResult in GetElementsPerModuleResults(totals, configs))
                {
                    if (diagnosticResult.CurrentStatus != DiagnosticStatus.Success)
                    {
                        results.Add(diagnosticResult);
                    }
                }

                // The engine count, not the child count, decides whether an empty child list can
                // mean Success.
                return GetElementsLimitationsSummary(results, engines.Count);
            }
            catch (Exception ex)
            {
                Log.Error("Diagnostic failed", ex);
                return Failure(Resources.LIBCODE_RB0_10, ex.Message);
            }
        }

        /// <summary>
        /// Checks if there're ports exhausted related to some WMI issues
        /// </summary>
        /// <returns></returns>
        [Diagnostic(typeof(Resources), "CheckConnectionPortsExhaustedByWmiIssues", ExecutionOptions = SuiteExecutionScenarioOptions.All, Priority = 2)]
        public IDiagnosticResult CheckConnectionPortsExhaustedByWmiIssues()
        {
            // Takes a snapshot of this machine's active TCP connections and keeps the established
            // ones whose local and remote addresses differ.
            var establishedConnections = IPGlobalProperties
                .GetIPGlobalProperties().GetActiveTcpConnections()
                .Where(c => c.State == TcpState.Established && !c.LocalEndPoint.Address.Equals(c.RemoteEndPoint.Address))
                .ToList();

            // The count is compared with >=, so reaching the limit already warns; below it the
            // check passes with no detail.
            if (establishedConnections.Count >= MaxEstablishedConnectionsCount)
            {
                return new DiagnosticResult()
                {
                    CurrentStatus = DiagnosticStatus.Warning,
                    Explanation = GetPortsExhaustingExplanation(establishedConnections, Resources.CheckConnectionPortsExhaustedByWmiIssues_Failed),
                    Resolution = Resources.CheckConnectionPortsExhaustedByWmiIssues_Resolution
                };
            }

            return Success(Resources.CheckConnectionPortsExhausted_Passed);
        }

        /// <summary>
        /// Checks if there're ports exhausted by agents
        /// </summary>
        /// <returns></returns>
        [Diagnostic(typeof(Resources), "CheckConnectionPortsExhaustedByAgents", ExecutionOptions = SuiteExecutionScenarioOptions.All, Priority = 2)]
        public IDiagnosticResult CheckConnectionPortsExhaustedByAgents()
        {
            // Takes the same snapshot as the WMI check but keeps connections in the TIME_WAIT
            // state, which a socket enters after it closes.
            var timeWaitConnections = IPGlobalProperties
                .GetIPGlobalProperties().GetActiveTcpConnections()
                .Where(c => c.State == TcpState.TimeWait && !c.LocalEndPoint.Address.Equals(c.RemoteEndPoint.Address))
                .ToList();

            // Unlike the WMI check, this warning sets no Resolution, only the explanation that
            // lists the busiest remote addresses.
            if (timeWaitConnections.Count >= MaxTimeWaitConnectionsCount)
            {
                return new DiagnosticResult()
                {
                    CurrentStatus = DiagnosticStatus.Warning,
                    Explanation = GetPortsExhaustingExplanation(timeWaitConnections, Resources.CheckConnectionPortsExhaustedByAgents_Failed),
                };
            }

            return Success(Resources.CheckConnectionPortsExhausted_Passed);
        }

        /// <summary>
        /// Checks if the remote Windows Update Service is accessible from the current machine.
        /// </summary>
        /// <returns>IDiagnosticResult</returns>
        [Diagnostic(typeof(Resources), "CRLDiagnosticSuite_CheckCRLConnectivity", KnowledgeBaseId = "5775", ExecutionOptions = SuiteExecutionScenarioOptions.All, Priority = 2)]
        public IDiagnosticResult VerifyCRLIssues()
        {
            // When the accessibility check returns false, the result is a warning with resolution,
            // and the KB id is also set on the result itself.
            if (!IsWindowsUpdateAccessible())
            {
                var diagnosticResult = WarningWithResolution(Resources.CRLDiagnosticSuite_CheckCRLConnectivity_Warning, Resources.CRLDiagnosticSuite_CheckCRLConnectivity_Resolution);
                diagnosticResult.KnowledgeBaseId = "5775";
                return diagnosticResult;
            }

            return Success(Resources.CRLDiagnosticSuite_CheckCRLConnectivity_Success);
        }

        private static string GetPortsExhaustingExplanation(IEnumerable<TcpConnectionInformation> connections, string failMessage)
        {
            // Groups the connections by remote address and orders the groups by size, largest
            // first. OrderByDescending is stable, so groups of equal size keep the order in which
            // their address first appeared.
            IOrderedEnumerable<IGrouping<System.Net.IPAddress, TcpConnectionInformation>> agentConnectionsCount = connections
                .GroupBy(c => c.RemoteEndPoint.Address)
                .OrderByDescending(g => g.Count());

            var explanation = new StringBuilder();
            // The fail message is the first line. It is followed by one line per address for at
            // most TopExhaustingConnectionsCount addresses, so 40 remote addresses give 15 lines
            // after the header.
            explanation.AppendLine(failMessage);
            foreach (var node in agentConnectionsCount.Take(TopExhaustingConnectionsCount))
            {
                explanation.AppendLine(string.Format(Resources.CheckConnectionPortsExhausted_NodeInfo, node.Key, node.Count()));
            }
            return explanation.ToString();
        }

        private IDiagnosticResult GetElementsLimitationsSummary(List<IDiagnosticResult> results, int count)
        {
            // The parent is Success only when engines were found and no child was kept. Otherwise
            // the elements KB id is attached if the computed status is not Success. With zero
            // engines, the outcome depends on GetComputedStatus over the children.
            var diagnosticResult = new DiagnosticResult { ChildResults = results.ToArray() };
            if (count > 0 && results.Count == 0)
            {
                diagnosticResult.CurrentStatus = DiagnosticStatus.Success;
                diagnosticResult.Explanation = Resources.PollerCheckSuccess;
            }
            else if (diagnosticResult.GetComputedStatus() != DiagnosticStatus.Success)
            {
                diagnosticResult.KnowledgeBaseId = ElementsLimitationKbId;
            }

            return diagnosticResult;
        }

        private DiagnosticResult GetPollingCompletionResult(Engine engine, PollersDiagnosticSuiteConfig config)
        {
            DiagnosticResult diagnosticResult;
            var failMessage = Resources.LIBCODE_RB0_05;
            var passMessage = Resources.LIBCODE_RB0_06;
            var recommendation = Resources.LIBCODE_RB0_07;

            // The error threshold is tested first, so completion below it fails, completion below
            // the warning threshold warns, and anything else passes. With thresholds of 70 and 90,
            // completion 65 fails, 80 warns and 95 passes. If the error threshold is not below the
            // warning threshold, the warning branch is never reached.
            if (engine.PollingCompletion < config.PollingCompletionErrTreshhold)
            {
                // The failure and warning messages show the threshold that was crossed, while the
                // success message shows the actual completion.
                diagnosticResult = Failure(failMessage, engine.Name, config.PollingCompletionErrTreshhold);
                diagnosticResult.Resolution = recommendation;
            }
            else if (engine.PollingCompletion < config.PollingCompletionWarnTreshhold)
            {
                diagnosticResult = Warning(failMessage, engine.Name, config.PollingCompletionWarnTreshhold);
                diagnosticResult.Resolution = recommendation;
            }
            else
            {
                diagnosticResult = Success(passMessage, engine.Name, engine.PollingCompletion);
            }

            // DisplayName is set on every outcome, so each engine's child result can be told
            // apart.
            diagnosticResult.DisplayName = string.Format(Resources.LIBCODE_RB0_08, engine.Name);
            return diagnosticResult;
        }

        private DiagnosticResult GetPollingRateResult(Engine engine, PollersDiagnosticSuiteConfig config)
        {
            DiagnosticResult diagnosticResult;
            var header = Resources.LIBCODE_RB0_12;
            var recommendation = Resources.LIBCODE_RB0_13;

            // A rate at or above the warning threshold warns, and there is no failure level for
            // rate. An engine whose rate property was missing or not a number keeps PollingRate 0,
            // so it passes whenever the threshold is positive.
            if (engine.PollingRate >= config.PollingRateWarnTreshhold)
            {
                diagnosticResult = Warning(header, engine.Name, engine.PollingRate);
                diagnosticResult.Resolution = recommendation;
                diagnosticResult.KnowledgeBaseArticleNumber = PollingRateWarnKbNumber;
            }
            else
            {
                diagnosticResult = Success(header, engine.Name, engine.PollingRate);
            }

            diagnosticResult.DisplayName = string.Format(Resources.LIBCODE_RB0_14, engine.Name);
            return diagnosticResult;
        }

        private IDiagnosticResult GetElementsPerPollerResult(Engine engine, IList<ProductPollingDiagnosticConfig> configs)
        {
            var results = new List<IDiagnosticResult>();
            foreach (KeyValuePair<string, int> pair in engine.ElementsCount)
            {
                // A module produces a line only when it has a count on this engine and a config
                // whose name matches exactly (case-sensitive string.Equals). Counts for modules
                // with no config are skipped here.
                var config = configs.FirstOrDefault(c => c.Name.Equals(pair.Key));
                if (config != null)
                {
                    // The per-engine limit scales with ScaleLicenses, which GetEnginesFromSwis
                    // keeps at 1 or more. For example, a limit of 1000 with 3 licenses gives 3000,
                    // so 3000 elements warn and 2999 pass. A limit of zero or less makes the
                    // product non-positive and turns the check off.
                    var elementsPerEngine = config.MaxElementsPerEngine * engine.ScaleLicenses;
                    if (elementsPerEngine > 0 && pair.Value >= elementsPerEngine)
                    {
                        results.Add(Warning(Resources.LIBCODE_RB0_16, config.Name, pair.Value));
                        // The continue skips the success line, so each matched module adds exactly
                        // one result.
                        continue;
                    }

                    results.Add(Success(Resources.LIBCODE_RB0_18, config.Name, pair.Value));
                }
            }
            // The per-module lines are folded into a single result for this engine.
            return GetPerPollerChecksSummary(engine.Name, results);
        }

        private IEnumerable<DiagnosticResult> GetElementsPerModuleResults(Dictionary<string, int> totals, IList<ProductPollingDiagnosticConfig> configs)
        {
            var results = new List<DiagnosticResult>();

            foreach (var pair in totals)
            {
                // Totals are keyed by module name, so the lookup mirrors the per-engine check. A
                // MaxElementsPerInstall of zero or less disables the install-wide limit.
                var config = configs.FirstOrDefault(c => c.Name.Equals(pair.Key));
                if (config != null)
                {
                    DiagnosticResult diagnosticResult;
                    if (config.MaxElementsPerInstall > 0 && pair.Value >= config.MaxElementsPerInstall)
                    {
                        diagnosticResult = Warning(Resources.LIBCODE_RB0_21, pair.Key, pair.Value);
                        // The resolution names the module whose install-wide total reached the
                        // limit.
                        diagnosticResult.Resolution = string.Format(Resources.LIBCODE_RB0_23, pair.Key);
                    }
                    else
                    {
                        diagnosticResult = Success(Resources.LIBCODE_RB0_22, pair.Key, pair.Value);
                    }

                    // The DisplayName is just the module name.
                    diagnosticResult.DisplayName = $"{pair.Key}";
                    results.Add(diagnosticResult);
                }
            }

            return results;
        }

        private IDiagnosticResult GetPerPollerChecksSummary(string engineName, List<IDiagnosticResult> results)
        {
            // The status comes from GetComputedStatus over the per-module lines. ChildResults is
            // then cleared, so those lines reach the report only through the explanation text.
            if (results.Count > 0)
            {
                var diagnosticResult = new DiagnosticResult() { DisplayName = string.Format(Resources.LIBCODE_RB0_19, engineName), ChildResults = results.ToArray() };
                diagnosticResult.CurrentStatus = diagnosticResult.GetComputedStatus();
                diagnosticResult.ChildResults = null;

                if (diagnosticResult.CurrentStatus == DiagnosticStatus.Failure ||
                    diagnosticResult.CurrentStatus == DiagnosticStatus.Warning)
                {
                    // The explanation starts with a blank line and a header for the engine, then
                    // copies the explanation of each warning or failure line and leaves out
                    // success lines.
                    var explanation = new StringBuilder();
                    explanation.AppendLine();
                    explanation.AppendLine(string.Format(Resources.LIBCODE_RB0_15, engineName));

                    foreach (IDiagnosticResult result in results)
                    {
                        if (result.CurrentStatus == DiagnosticStatus.Failure ||
                            result.CurrentStatus == DiagnosticStatus.Warning)
                        {
                            explanation.AppendLine(result.Explanation);
                        }
                    }

                    diagnosticResult.Explanation = explanation.ToString();
                    // The resolution is set only when the folded status is a warning or failure.
                    diagnosticResult.Resolution = string.Format(Resources.LIBCODE_RB0_17, engineName);
                }
                else
                {
                    diagnosticResult.Explanation = string.Format(Resources.LIBCODE_RB0_20, engineName);
                }

                return diagnosticResult;
            }

            // Reached when none of this engine's modules matched a config, so an engine with no
            // matched modules passes.
            return Success(Resources.LIBCODE_RB0_20, engineName);
        }

        private static void FetchElementsCount(List<Engine> engines, IList<ProductPollingDiagnosticConfig> configs)
        {
            // Each module config gets its own connection and query. The query must return the
            // engine ID in column 0 and the element count in column 1, both as 32-bit integers.
            foreach (var config in configs)
            {
                using (var swisConnection = InformationServiceConnectionProvider.CreateSystemConnectionV3())
                using (var command = new InformationServiceCommand(config.SwisQuery, swisConnection))
                {
                    InformationServiceDataReader reader = null;
                    try
                    {
                        reader = command.ExecuteReader();
                        while (reader.Read())
                        {
                            var engineId = reader.GetInt32(0);
                            var count = reader.GetInt32(1);
                            // Rows for engine IDs not in the loaded list are dropped, and a
                            // repeated engine ID overwrites the earlier count for that module.
                            var engine = engines.FirstOrDefault(o => o.Id == engineId);
                            if (engine != null) engine.ElementsCount[config.Name] = count;
                        }
                    }
                    catch (Exception caught)
                    {
                        // A failing query only logs a warning and moves on to the next module, so
                        // one absent module does not fail the whole check. Engines then have no
                        // entry for that module.
                        Log.Warn($"Can't get elements count for module {config.Name}. Probably module is not installed.", caught);
                    }
                    finally
                    {
                        // The reader is declared outside the try so it can be disposed in finally
                        // when Read throws; it stays null if ExecuteReader itself failed.
                        reader?.Dispose();
                    }
                }
            }
        }

        private DiagnosticResult SuiteConfigFailed()
        {
            // GetType() gives the runtime type name, so the message names the concrete suite
            // class.
            string diagnosticSuiteName = this.GetType().Name;
            string diagnosticSuiteConfig = typeof(PollersDiagnosticSuiteConfig).Name;
            var diagnostic = Failure(Resources.LIBCODE_RB0_24, diagnosticSuiteName);
            diagnostic.Resolution = string.Format(Resources.LIBCODE_RB0_25, diagnosticSuiteConfig);
            return diagnostic;
        }

        private static List<Engine> GetEnginesFromSwis()
        {
            var engines = new List<Engine>();
            using (var swisConnection = InformationServiceConnectionProvider.CreateSystemConnectionV3())
            {
                // The query skips engines whose ServerType begins with 'Hot-Standby'. It reads two
                // engine properties through correlated subqueries, each limited to TOP 1, so
                // duplicate property rows still yield one value per engine.
                using (var command = new InformationServiceCommand(
                    @"SELECT e.EngineID, e.ServerName, e.ServerType, e.PollingCompletion, 
  (SELECT TOP 1 PropertyValue FROM Orion.EngineProperties ep WHERE ep.EngineID = e.EngineID AND PropertyName = 'Orion.Standard.Polling') AS PollingRate,
  (SELECT TOP 1 PropertyValue FROM Orion.EngineProperties ep WHERE ep.EngineID = e.EngineID AND PropertyName = 'Scale Licenses') AS ScaleLicenses
  FROM Orion.Engines e
  WHERE e.ServerType NOT LIKE 'Hot-Standby%' WITH NOLOCK",
                    swisConnection))
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var engine = new Engine
                            {
                                Id = reader.GetInt32(0),
                                Name = reader.GetString(1),
                                Type = reader.GetString(2),
                                PollingCompletion = reader.GetFieldOrDefault<float>(3),
                            };

                            // Both property values arrive as strings or DB nulls. A null is passed
                            // to TryParse, which returns false, so a missing or unparsable rate
                            // leaves PollingRate at 0.
                            float rate;
                            if (float.TryParse(reader.IsDBNull(4) ? null : reader.GetString(4), out rate))
                                engine.PollingRate = rate;
                            
                            int scale;
                            if (int.TryParse(reader.IsDBNull(5) ? null : reader.GetString(5), out scale))
                                engine.ScaleLicenses = scale;
                            
                            // A missing, unparsable, zero or negative license count becomes 1, so
                            // the license multiplier can never reduce the per-engine element limit
                            // to zero.
                            if (engine.ScaleLicenses <= 0)
                                engine.ScaleLicenses = 1;

                            engines.Add(engine);
                        }
                    }
                }
            }

            return engines;
        }

        /// <summary>
        /// Latency of packets between polling engine servers.
        /// </summary>
        /// <returns>IDiagnosticResult</returns>
        [Messages(typeof(Resources), new[] { "LIBCODE_RB0_80", "LIBCODE_RB0_81" }, new[] { "LIBCODE_RB0_82" })]
        [Diagnostic(typeof(Resources), "LIBCODE_RB0_79", ExecutionOptions = SuiteExecutionScenarioOptions.All, Priority = 2)]
        public IDiagnosticResult CheckLatencyBetweenPollingEngines()
        {
            PollersDiagnosticSuiteConfig suiteConfig = ConfigHelper.GetSuiteConfig<PollersDiagnosticSuiteConfig>();
            // Unlike the other checks, this one also rejects the config when either latency
            // threshold is zero or negative, because the failure threshold becomes the connect
            // timeout.
            if (IsConfigNotValid(suiteConfig))
            {
                return SuiteConfigFailed();
            }

            // A non-success latency result gets a resolution and the same KB id constant as the
            // elements check.
            DiagnosticResult diagnosticResult = LatencyResult(suiteConfig);
            if (!diagnosticResult.CurrentStatus.Equals(DiagnosticStatus.Success))
            {
                diagnosticResult.Resolution = Resources.LIBCODE_RB0_83;
                diagnosticResult.KnowledgeBaseId = ElementsLimitationKbId;

            }
            return diagnosticResult;
        }

        private DiagnosticResult LatencyResult(PollersDiagnosticSuiteConfig suiteConfig)
        {
            // The explanation starts with an empty line and a header naming the source engine and
            // both thresholds. It then has one line per destination engine.
            StringBuilder explanationComponentBuilder = new StringBuilder();
            explanationComponentBuilder.AppendLine(string.Empty);

            DiagnosticResult diagnosticResult = new DiagnosticResult { CurrentStatus = DiagnosticStatus.Success };

            // Check p-to-p packet latency
            List<PollingEngineLatency> pollingEngineLatencyList = GetPollingEngineLatencyList(suiteConfig);
            // Finding no other engines counts as Success with its own message, returned before any
            // header is written.
            if (pollingEngineLatencyList.Count == 0)
            {
                diagnosticResult.CurrentStatus = DiagnosticStatus.Success;
                diagnosticResult.Explanation = Resources.LIBCODE_RB0_84;
                return diagnosticResult;
            }

            // Show the source Polling Engine
            explanationComponentBuilder.AppendLine(string.Format(Resources.LIBCODE_RB0_81, pollingEngineLatencyList[0].SourceServerName, suiteConfig.PollingLatencyWarnThreshold, suiteConfig.PollingLatencyFailureThreshold));

            // Loop through each polling engine and collect results.
            foreach (PollingEngineLatency pollingEngine in pollingEngineLatencyList)
            {
                // Status only escalates. An execution error or timeout sets Failure, which later
                // engines cannot lower, and Warning is set only while no failure has been seen.
                // The error branch is tested before IsFailure, and only its line includes an error
                // message.
                var checkedPollingEngine = Results(pollingEngine, suiteConfig.PollingLatencyWarnThreshold, suiteConfig.PollingLatencyFailureThreshold);
                if (checkedPollingEngine.ErrorDuringExecution)
                {
                    diagnosticResult.CurrentStatus = DiagnosticStatus.Failure;
                    explanationComponentBuilder.AppendLine(string.Format(Resources.LIBCODE_RB0_80,
                        checkedPollingEngine.DestServerName,
                        checkedPollingEngine.ResponseTime,
                        DiagnosticStatus.Failure.ToString().ToUpper(),
                        checkedPollingEngine.ErrorMessage));
                }
                else if (checkedPollingEngine.IsFailure)
                {
                    diagnosticResult.CurrentStatus = DiagnosticStatus.Failure;
                    explanationComponentBuilder.AppendLine(string.Format(Resources.LIBCODE_RB0_82,
                        checkedPollingEngine.DestServerName,
                        checkedPollingEngine.ResponseTime,
                        DiagnosticStatus.Failure.ToString().ToUpper()));
                }
                else if (checkedPollingEngine.IsWarning)
                {
                    // Only set response as warning if there has not been a failure.
                    if (!diagnosticResult.CurrentStatus.Equals(DiagnosticStatus.Failure))
                    {
                        diagnosticResult.CurrentStatus = DiagnosticStatus.Warning;
                    }
                    explanationComponentBuilder.AppendLine(string.Format(Resources.LIBCODE_RB0_82,
                        checkedPollingEngine.DestServerName,
                        checkedPollingEngine.ResponseTime,
                        DiagnosticStatus.Warning.ToString().ToUpper()));
                }
                else
                {
                    explanationComponentBuilder.AppendLine(string.Format(Resources.LIBCODE_RB0_82,
                        checkedPollingEngine.DestServerName,
                        checkedPollingEngine.ResponseTime,
                        DiagnosticStatus.Success.ToString().ToUpper()));
                }
                // The explanation is rebuilt from the builder after each engine, so after the loop
                // it holds every line.
                diagnosticResult.Explanation = explanationComponentBuilder.ToString();
            }

            return diagnosticResult;
        }

        private bool IsConfigNotValid(PollersDiagnosticSuiteConfig suiteConfig)
        {
            // Returns true for a null config or for any latency threshold of zero or less.
            return suiteConfig == null || suiteConfig.PollingLatencyFailureThreshold <= 0 || suiteConfig.PollingLatencyWarnThreshold <= 0;
        }

        private List<PollingEngineLatency> GetPollingEngineLatencyList(PollersDiagnosticSuiteConfig suiteConfig)
        {
            // The local host name is used both to exclude this machine's own engine row and to
            // look up the source engine for display names.
            string sourceServer = Dns.GetHostName();

            // The DataTable filter keeps rows whose ServerName differs from the host name. Single
            // quotes are doubled so that a name containing one keeps the filter expression valid.
            DataRow[] pollingEngineRowList = EngineDAL.GetEngineList().Select("ServerName <> '" + (sourceServer ?? string.Empty).Replace("'", "''") + "' ");
            List<PollingEngineLatency> pollingEngineLatencyList = new List<PollingEngineLatency>();

            foreach (var pollingEngineRow in pollingEngineRowList)
            {
                // Each check is awaited synchronously through Result, so engines are probed one
                // after another, each bounded by the failure threshold as its connect timeout.
                var pollingEngine = DoTCPCheckForPollingEngine(sourceServer, pollingEngineRow, suiteConfig.PollingLatencyFailureThreshold).Result;
                pollingEngineLatencyList.Add(pollingEngine);
            }

            return pollingEngineLatencyList;
        }

        /// <summary>
        /// This method gets a dataRow that represent the polling engine.
        /// Extracts the required information and does a tcp check to see the response time from source PE to dest PE.
        /// </summary>
        /// <param name="sourceServer">The engine that we are checking from.</param>
        /// <param name="rowPollingEngine">The destination PE that we are checking to.</param>
        /// <param name="pollingLatencyFailThreshold">Time elapsed for a request for tcp check before timing out.</param>
        /// <returns></returns>
        [Messages(typeof(Resources), new[] { "LIBCODE_RB0_85"})]
        private async Task<PollingEngineLatency> DoTCPCheckForPollingEngine(string sourceServer, DataRow rowPollingEngine, int pollingLatencyFailThreshold)
        {
            // The destination name and type come from the DataRow columns. The failure threshold
            // in milliseconds becomes the connect timeout, so 1000 gives a one-second limit.
            string engineServer = rowPollingEngine["ServerName"].ToString();
            string destServerType = rowPollingEngine["ServerType"].ToString();
            TimeSpan timeout = TimeSpan.FromMilliseconds(pollingLatencyFailThreshold);
            // The cancellation token's callback completes this TaskCompletionSource, giving
            // Task.WhenAny a task to race against ConnectAsync, which does not receive the token.
            TaskCompletionSource<bool> cancellationCompletionSource = new TaskCompletionSource<bool>();
            
            // Get the source polling engine so that we can get the serverName and serverType
            ValteMex.Orion.Core.Common.Models.Engine sourceServerObj = new EngineDAL().GetEngine(sourceServer, string.Empty);

            // Both names are formatted as the localized poller type followed by the server name in
            // parentheses.
            PollingEngineLatency pollingLatency = new PollingEngineLatency
            {
                SourceServerName = GetPollerTypeAndNameFormatted(sourceServerObj.ServerName, sourceServerObj.ServerType),
                DestServerName = GetPollerTypeAndNameFormatted(engineServer, destServerType)
            };

            Stopwatch connectWatch = new Stopwatch();
            try
            {
                using (var ctsCancelTCPConnect = new CancellationTokenSource(timeout))
                using (var client = new TcpClient())
                {
                    // The stopwatch starts just before the connect attempt, so the measured time
                    // covers only the TCP connect.
                    connectWatch.Start();
                    Task taskConnectTCP = client.ConnectAsync(engineServer, TcpPortNumber);

                    using (ctsCancelTCPConnect.Token.Register(() => cancellationCompletionSource.TrySetResult(true)))
                    {
                        // If the timeout task finishes first, the client is closed and an
                        // OperationCanceledException is raised, which the catch below turns into
                        // IsFailure.
                        if (taskConnectTCP != await Task.WhenAny(taskConnectTCP, cancellationCompletionSource.Task))
                        {
                            connectWatch.Stop();
                            client.Close();
                            throw new OperationCanceledException(ctsCancelTCPConnect.Token);
                        }

                        // If ConnectAsync finished first but faulted, its inner exception is
                        // rethrown so that a SocketException reaches its own catch instead of
                        // arriving as an AggregateException.
                        if (taskConnectTCP.Exception?.InnerException != null)
                        {
                            connectWatch.Stop();
                            client.Close();
                            throw taskConnectTCP.Exception.InnerException;
                        }
                    }

                    // On a successful connect the stopwatch is stopped and the connection closed
                    // at once; no data is sent.
                    if (client.Connected)
                    {
                        connectWatch.Stop();
                        client.Close();
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // A timeout is the only path that sets IsFailure; Results never sets it from the
                // response time.
                pollingLatency.IsFailure = true;
            }
            catch (SocketException ex)
            {
                // The socket error text is built with the same resource as the source header, with
                // the source name and socket message in place of the name and zeros for both
                // thresholds.
                pollingLatency.ErrorMessage = string.Format(Resources.LIBCODE_RB0_81, $"{pollingLatency.SourceServerName}: {ex.Message}", 0, 0);
                pollingLatency.ErrorDuringExecution = true;
            }
            catch (Exception)
            {
                // Any other exception marks an execution error without a message.
                pollingLatency.ErrorDuringExecution = true;
            }
            finally
            {
                // ResponseTime is read in finally on every path, so a timeout reports about the
                // timeout length and an error reports the time until it surfaced.
                pollingLatency.ResponseTime = connectWatch.ElapsedMilliseconds;
            }

            return pollingLatency;
        }

        /// <summary>
        /// Compares the response Waring and failure time with the thresholds.
        /// Updates the pollingEngine value for representation.
        /// </summary>
        /// <param name="pollingEngine">Source to dest Polling Engine.</param>
        /// <param name="warnThresholds">Threshold to mark this request as a warning.</param>
        /// <param name="failThresholds">Threshold to mark this request as a failure.</param>
        /// <returns></returns>
        private PollingEngineLatency Results(PollingEngineLatency pollingEngine, int warnThresholds, int failThresholds)
        {
            // Only the warning flag is derived here: a ResponseTime at or above the warning
            // threshold warns, so with 500 ms, 500 warns and 499 passes. Slower-than-failure
            // responses were already marked IsFailure by the timeout, and LatencyResult tests that
            // flag before IsWarning.
            pollingEngine.WarningThreshold = warnThresholds;
            pollingEngine.FailureThreshold = failThresholds;
            pollingEngine.IsWarning = pollingEngine.ResponseTime >= warnThresholds;
        
            return pollingEngine;
        }

        private string GetLocalizedPollerType(string serverType)
        {
            // Only a type equal to 'Primary', ignoring case, gets the first label; every other
            // type, including null, gets the second.
            var isPrimaryPoller = string.Equals(serverType, "Primary", StringComparison.OrdinalIgnoreCase);
            return isPrimaryPoller ? Resources.LIBCODE_RB0_86 : Resources.LIBCODE_RB0_87;
        }

        private string GetPollerTypeAndNameFormatted(string serverName, string serverType)
        {
            // A null server name becomes empty, giving the type label followed by empty
            // parentheses.
            serverName = serverName ?? string.Empty;
            return $"{GetLocalizedPollerType(serverType)} ({serverName})";
        }

        /// <summary>
        /// Shared by every instance and by the static helpers for error and warning logging.
        /// </summary>
        private static readonly Log Log = new Log();

        /// <summary>
        /// Holds one row from the engine query plus the per-module element counts that
        /// FetchElementsCount adds.
        /// </summary>
        private class Engine
        {
            public int Id { get; set; }

            public string Name { get; set; }

            public string Type { get; set; }

            public float PollingCompletion { get; set; }

            public float PollingRate { get; set; }

            /// <summary>
            /// Kept at 1 or more by GetEnginesFromSwis before it multiplies any per-engine limit.
            /// </summary>
            public int ScaleLicenses { get; set; }

            /// <summary>
            /// Keyed by module config name. The constructor creates it, and only this class can
            /// replace it, so callers can write entries directly.
            /// </summary>
            public Dictionary<string, int> ElementsCount { get; private set; }

            public Engine()
            {
                ElementsCount = new Dictionary<string, int>();
            }
        }
    }
}
