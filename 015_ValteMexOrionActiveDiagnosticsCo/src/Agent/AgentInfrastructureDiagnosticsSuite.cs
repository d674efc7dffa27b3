/*
 * Diagnoses the agent messaging infrastructure. It checks the messaging connection, pings core
 * endpoints, subscribers, agents and agent plugins through a messaging proxy, compares agent
 * versions read from the database, counts agents with early version prefixes and probes a TCP
 * port. Most public diagnostics hand a private worker to ExecuteInSubscriptionContext. That method
 * opens a proxy, subscribes a message sink that does nothing, runs the worker and folds several
 * results into one parent holding only the non-success children. Workers fan out with
 * Parallel.ForEach, and each call guards its own list and counter with a local lock. Callers then
 * add a default resolution when a failure carries none, either on itself or on any child.
 */
using ValteMex.AgentManagement.Messaging.Contract;
using ValteMex.AgentManagement.Messaging.Contract.Exceptions;
using ValteMex.AgentManagement.Messaging.Contract.Subscriptions;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.DALs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Orion.ActiveDiagnostics.Core.NetworkPorts;
using Newtonsoft.Json;

namespace ValteMex.Orion.ActiveDiagnostics.Core.Agent
{
    [DiagnosticSuite(typeof(Resources), "AgentInfrastructureDiagnosticsSuiteName", EngineOptions = SuiteExecutionEngineOptions.NotifyOrionServerEngineStateChange | SuiteExecutionEngineOptions.HasDBConnection | SuiteExecutionEngineOptions.HasMessagingConnection)]
    public class AgentInfrastructureDiagnosticsSuite : DiagnosticSuite
    {
        /// <summary>
        /// This id has three uses: it is the sender of every outgoing request, the subscriber id of
        /// MessageSubscriber, and the id handed to the ping service. PingSubscribers skips a
        /// subscriber with this id so the suite never pings itself.
        /// </summary>
        private const string MessageSenderId = "AgentInfrastructureDiagnosticsSuite";
        /// <summary>
        /// This is how long GetSubscribers and GetPluginList wait for a reply before reporting a
        /// timeout. GetAgentPlugins also sets it as the request message's own Timeout.
        /// </summary>
        private static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(5);
        private readonly NetworkPortInspector networkPortInspector;
        /// <summary>
        /// One instance is built per suite and shared by every ping in this class, including the
        /// concurrent pings issued from Parallel.ForEach bodies.
        /// </summary>
        private readonly AgentInfrastructureDignosticPingService _agentInfrastructureDignosticPingService;
        private readonly object receivedSyncRoot = new object();
        private readonly ManualResetEvent allReceivedEvent = new ManualResetEvent(false);

        public AgentInfrastructureDiagnosticsSuite()
        {
            networkPortInspector = new NetworkPortInspector();
            _agentInfrastructureDignosticPingService = new AgentInfrastructureDignosticPingService(new TaskWaitProvider(), MessageSenderId);            
        }

        /// <summary>
        /// Uses a fresh proxy only to read IsConnected, with no subscription. The using sits inside
        /// the try, so exceptions from building or disposing the proxy are also caught.
        /// </summary>
        [Diagnostic(typeof(Resources), "AgentInfrastructureVerifyMessagingConnectionName", Priority = 1, ExecutionOptions = SuiteExecutionScenarioOptions.Services | SuiteExecutionScenarioOptions.Network
        )]
        public IDiagnosticResult VerifyMessagingConnection()
        {
            
                try
                {
                    using (var proxy = new MessagingServiceProxy())
                    {
                        if (proxy.IsConnected)
                        {
                            return Success(Resources.AgentInfrastructureVerifyMessagingConnectionSuccess);
                        }

                        var failure = Failure(Resources.AgentInfrastructureVerifyMessagingConnectionFailure);
                        failure.Resolution = Resources.AgentInfrastructureGeneralConnectionResolution;
                        return failure;
                    }
                }
                catch (Exception ex)
                {
                    // The exception text becomes a format argument of the failure message, and the
                    // resolution is the same one given for a plain disconnect.
                    var failure = Failure(Resources.AgentInfrastructureVerifyMessagingConnectionFailureException, ex.Message);
                    failure.Resolution = Resources.AgentInfrastructureGeneralConnectionResolution;
                    return failure;
                }

            
        }

        /// <summary>
        /// DependsOn names VerifyMessagingConnection as a suite-qualified string, so renaming that
        /// method does not update this reference.
        /// </summary>
        [Diagnostic(typeof(Resources), "AgentInfrastructurePingMessagingCoreName", Priority = 1, ExecutionOptions = SuiteExecutionScenarioOptions.Services |
                                                                                                   SuiteExecutionScenarioOptions.Network | SuiteExecutionScenarioOptions.CurrentServer, DependsOn = "AgentInfrastructureDiagnosticsSuite.VerifyMessagingConnection"
        )]
        public IDiagnosticResult PingMesagingCore()
        {
            // ExecutePing wraps the single ping result in a one-element array.
            // ExecuteInSubscriptionContext therefore returns that result itself rather than a
            // parent.
            return ExecutePing((proxy, subscriber) =>
            {
                // Both source and target endpoint are this server's local endpoint, addressed to
                // the MessagingServiceCore subscriber.
                return _agentInfrastructureDignosticPingService.Ping(proxy, subscriber, proxy.GetLocalEndpointId(), "MessagingServiceCore");
            });
        }

        [Diagnostic(typeof(Resources), "AgentInfrastructurePingAMSName", ExecutionOptions = SuiteExecutionScenarioOptions.Network | SuiteExecutionScenarioOptions.CurrentServer, Priority = 1, DependsOn = "AgentInfrastructureDiagnosticsSuite.VerifyMessagingConnection"
        )]
        public IDiagnosticResult PingAMS()
        {
            return ExecutePing((proxy, subscriber) =>
            {
                // Same local-endpoint ping as the core check, but aimed at the AMS subscriber.
                return _agentInfrastructureDignosticPingService.Ping(proxy, subscriber, proxy.GetLocalEndpointId(), "AMS");
            });
        }

        [Diagnostic(typeof(Resources), "AgentInfrastructurePingSubscribersName", Timeout = 60000, Priority = 2, ExecutionOptions = SuiteExecutionScenarioOptions.Network, DependsOn = "AgentInfrastructureDiagnosticsSuite.VerifyMessagingConnection"
        )]
        public IDiagnosticResult PingSubscribers()
        {
            // The method group binds to the private overload that takes a proxy and subscriber,
            // which becomes the worker.
            var result = ExecuteInSubscriptionContext(PingSubscribers);

            // The generic resolution is added only when the folded result failed, has no
            // resolution of its own and no child has one. For example, three timed-out subscribers
            // with no resolutions give the parent this text, while one child with a resolution
            // leaves the parent's empty.
            if (result.CurrentStatus == DiagnosticStatus.Failure && string.IsNullOrEmpty(result.Resolution) && !ContainsChildResolution(result.ChildResults))
                result.Resolution = Resources.AgentInfrastructureAllSubscribersRunningResolution;

            return result;
        }

        /// <summary>
        /// Needs the database check as well as messaging, because the worker reads the agent list
        /// through LoadAgentFromDb.
        /// </summary>
        [Diagnostic(typeof(Resources), "AgentInfrastructurePingAgentsName", Timeout = 180000, Priority = 2, ExecutionOptions = SuiteExecutionScenarioOptions.Network, DependsOn = "AgentInfrastructureDiagnosticsSuite.VerifyMessagingConnection;DatabaseConnectionDiagnosticSuite.OpenDatabaseConnection"
        )]
        public IDiagnosticResult PingAgents()
        {
            var result = ExecuteInSubscriptionContext(PingAgents);

            if (result.CurrentStatus == DiagnosticStatus.Failure && string.IsNullOrEmpty(result.Resolution) && !ContainsChildResolution(result.ChildResults))
                result.Resolution = Resources.AgentInfrastructureAllAgentRunningResolution;

            return result;
        }

        [Diagnostic(typeof(Resources), "AgentInfrastructureAgentVersionComparisonName", Timeout = 180000, Priority = 2, ExecutionOptions = SuiteExecutionScenarioOptions.Network, DependsOn = "AgentInfrastructureDiagnosticsSuite.VerifyMessagingConnection;DatabaseConnectionDiagnosticSuite.OpenDatabaseConnection"
        )]
        public IDiagnosticResult VerifyAgentsVersions()
        {
            var result = ExecuteInSubscriptionContext(VerifyAgentsVersions);

            // Applies the same default-resolution rule as the other diagnostics, written as an
            // early return when the result did not fail or already has a resolution.
            if (result.CurrentStatus != DiagnosticStatus.Failure || !string.IsNullOrEmpty(result.Resolution))
                return result;

            if (!ContainsChildResolution(result.ChildResults))
                result.Resolution = Resources.AgentInfrastructureAgentVersionComparisonResolution;

            return result;
        }

        /// <summary>
        /// Depends on PingAgents as well, since plugins are reached through each agent's endpoint.
        /// </summary>
        [Diagnostic(typeof(Resources), "AgentInfrastructurePingAgentPluginsName", Timeout = 180000, Priority = 2, ExecutionOptions = SuiteExecutionScenarioOptions.Network, DependsOn = "AgentInfrastructureDiagnosticsSuite.VerifyMessagingConnection;AgentInfrastructureDiagnosticsSuite.PingAgents"
        )]
        public IDiagnosticResult PingAgentPlugins()
        {
            var result = ExecuteInSubscriptionContext(PingAgentPlugins);

            if (result.CurrentStatus == DiagnosticStatus.Failure && string.IsNullOrEmpty(result.Resolution) && !ContainsChildResolution(result.ChildResults))
                result.Resolution = Resources.AgentInfrastructureAllPluginsRunningResolution;

            return result;
        }

        [Diagnostic(typeof(Resources), "AgentInfrastructureCheckPotentialAgentRebootRequirementName", Timeout = 20000, ExecutionOptions = SuiteExecutionScenarioOptions.CurrentServer, PreflightRole = PreflightSuiteRole.SafeFix, KnowledgeBaseId = "MT35782", DependsOn = "DatabaseConnectionDiagnosticSuite.OpenDatabaseConnection"
        )]
        public IDiagnosticResult CheckPotentialAgentRebootRequirement()
        {
            // Counts agents whose version starts with 1.0. through 1.4. across the whole table,
            // unlike LoadAgentFromDb, which limits rows to this engine. No messaging is involved
            // here.
            using (var cmd = SqlHelper.GetTextCommand(@"SELECT COUNT([AgentId])
  FROM [AgentManagement_Agents]
  WHERE AgentVersion LIKE '1.0.%' OR AgentVersion LIKE '1.1.%' OR AgentVersion LIKE '1.2.%' OR AgentVersion LIKE '1.3.%' OR AgentVersion LIKE '1.4.%'"))
            {
                var suspectAgents = SqlHelper.ExecuteScalar(cmd);
                // A null or DBNull scalar counts as zero, and any count above zero gives a
                // Warning. The dot after the minor number matters: version 1.3.7 matches '1.3.%',
                // while 1.10.2 does not match '1.1.%' because its fourth character is 0, not a
                // dot.
                if (((suspectAgents != null) && (suspectAgents != DBNull.Value) ? Convert.ToInt32(suspectAgents) : 0) > 0)
                    return new DiagnosticResult
                    {
                        Explanation = Resources.AgentInfrastructureSomeAgentsMayRequireRebootExplanation,
                        Resolution = Resources.AgentInfrastructureSomeAgentsMayRequireRebootResolution,
                        CurrentStatus = DiagnosticStatus.Warning,
                        KnowledgeBaseId = "MT35782"
                    };
            }

            // Reached when no rows match, including when the count comes back null.
            return new DiagnosticResult
            {
                Explanation = Resources.AgentInfrastructureNoAgentsWillRequireReboot,
                CurrentStatus = DiagnosticStatus.Success
            };
        }

        [Diagnostic(typeof(Resources), "AgentInfrastructureCheckStandaloneWebSocketsPortName", Priority = 1, ExecutionOptions = SuiteExecutionScenarioOptions.CurrentServer | SuiteExecutionScenarioOptions.Network
        )]
        public IDiagnosticResult StandaloneWebSocketsPort()
        {
            // Tries port 17791 under the first process name, and tries the x64 process name only
            // when that check fails. A success on the first check is returned without the second;
            // Success and Failure are passed in as result factories.
            var result = networkPortInspector.CheckTcpPort(17791, "ValteMex.BusinessLayerHost", false, Success, Failure);
            return result.CurrentStatus == DiagnosticStatus.Failure 
                ? networkPortInspector.CheckTcpPort(17791, "ValteMex.BusinessLayerHostx64", false, Success, Failure) 
                :result;
        }

        /// <summary>
        /// Asks MessagingServiceCore for its subscriber list, then pings each subscriber. If the
        /// list cannot be fetched, it returns one failure carrying the error text and the general
        /// connection resolution.
        /// </summary>
        private IEnumerable<DiagnosticResult> PingSubscribers(IMessagingServiceProxy proxy, IMessageSubscriber subscriber)
        {
            if (!GetSubscribers(proxy, subscriber, out var endpointId, out var subscribers, out var error))
            {
                var failure = Failure(Resources.AgentInfrastructureUnableToPing, "MessagingServiceCore", "[local]", error);
                failure.DisplayName = Resources.AgentInfrastructureGettingSubscribersFailed;
                failure.Resolution = Resources.AgentInfrastructureGeneralConnectionResolution;
                return new[] { failure };
            }

            
            int currentSubscriber = 0;
            object syncRoot = new object();
            var results = new List<DiagnosticResult>();

            // Pings run concurrently. The results list and counter are shared between iterations,
            // so both are touched only under syncRoot, and only non-success results are kept.
            Parallel.ForEach(subscribers, (subscriberId) =>
            {
                // The skipped self entry is not counted, so a list holding only this suite's id
                // ends in the no-subscriber branch below.
                if (subscriberId == MessageSenderId)
                    return;
                
                var result = _agentInfrastructureDignosticPingService.Ping(proxy, subscriber, endpointId, subscriberId);
                result.DisplayName = string.Format(Resources.AgentInfrastructurePingSubscriberName, subscriberId, endpointId);

                lock (syncRoot)
                {
                    if (result.CurrentStatus != DiagnosticStatus.Success)
                        results.Add(result);

                    currentSubscriber++;
                }
            });

            // If nothing failed and at least one subscriber was pinged, one success summary is
            // added. If nothing was pinged, a success with the LibCode_SO0_1 text is added
            // instead. Either way the worker never returns an empty list.
            if (results.Count == 0 && currentSubscriber > 0)
            {
                var result = new DiagnosticResult
                {
                    Explanation = Resources.AgentsPingSuccess,
                    CurrentStatus = DiagnosticStatus.Success
                };
                results.Add(result);
            }
            else if (results.Count == 0)
            {
                var result = new DiagnosticResult
                {
                    Explanation = Resources.LibCode_SO0_1,
                    DisplayName = Resources.LibCode_SO0_1,
                    CurrentStatus = DiagnosticStatus.Success
                };
                results.Add(result);
            }
            return results;
        }

        /// <summary>
        /// Pings the AgentService subscriber at each agent's Guid endpoint for every agent on this
        /// engine, passing the full agent list to the ping service. It uses the same locking and
        /// summary rules as PingSubscribers.
        /// </summary>
        private IEnumerable<DiagnosticResult> PingAgents(IMessagingServiceProxy proxy, IMessageSubscriber subscriber)
        {
            var agents = LoadAgentFromDb();

            int currentAgent = 0;
            object syncRoot = new object();
            var results = new List<DiagnosticResult>();
            Parallel.ForEach(agents, (agent) =>
            {
                var result = _agentInfrastructureDignosticPingService.Ping(proxy, subscriber, agent.Guid.ToString(), "AgentService", agents);
                result.DisplayName = string.Format(Resources.AgentInfrastructurePingAgentSubscriberName, "AgentService", agent.Name, agent.Id);

                lock (syncRoot)
                {
                    if (result.CurrentStatus != DiagnosticStatus.Success)
                        results.Add(result);

                    currentAgent++;
                }
            });

            // currentAgent counts every pinged agent, successful or not. With no agents loaded,
            // only the LibCode_SO0_2 success is added.
            if (results.Count == 0 && currentAgent > 0)
            {
                var result = new DiagnosticResult
                {
                    Explanation = Resources.AgentsPingSuccess,
                    CurrentStatus = DiagnosticStatus.Success
                };
                results.Add(result);
            }
            else if (results.Count == 0)
            {
                var result = new DiagnosticResult
                {
                    Explanation = Resources.LibCode_SO0_2,
                    DisplayName = Resources.LibCode_SO0_2,
                    CurrentStatus = DiagnosticStatus.Success
                };
                results.Add(result);
            }
            return results;
        }

        /// <summary>
        /// Compares versions read from the database only; no message is sent. An empty agent list
        /// returns a single success with the LibCode_SO0_1 text.
        /// </summary>
        private IEnumerable<DiagnosticResult> VerifyAgentsVersions(IMessagingServiceProxy proxy, IMessageSubscriber subscriber)
        {
            var result = new List<DiagnosticResult>();

            var agents = LoadAgentFromDb();
            if (agents.Count == 0)
            {
                result.Add(Success(Resources.LibCode_SO0_1));
                return result;
            }

            // The newest version is chosen by System.Version ordering, which compares each
            // component as a number. For agents at 2.9.5, 2.10.0 and 2.10.0, the newest is 2.10.0
            // and only the 2.9.5 agent produces a failure.
            var newestVersion = agents.OrderByDescending(agent => agent.Version).First().Version;
            result = agents.Where(agent => !agent.Version.Equals(newestVersion)).Select(agent =>
                {
                    var agentResult = Failure(Resources.AgentInfrastructureAgentVersionComparisonFailure, agent.Name, agent.Version.ToString(), newestVersion?.ToString());
                    agentResult.Resolution = string.Format(Resources.AgentInfrastructureAgentVersionComparisonResolution);
                    return agentResult;
                }).ToList();

            // Every agent matched the newest version, so one success stands in for the whole
            // check.
            if (result.Count == 0)
                result.Add(Success(Resources.AgentInfrastructureAgentVersionComparisonSuccess));

            return result;
        }

        /// <summary>
        /// Runs nested parallel loops. The outer loop fetches each agent's plugin list, and the
        /// inner loop pings each returned plugin id at that agent's Guid endpoint. A failed fetch
        /// adds one failure for that agent and skips its plugins.
        /// </summary>
        private IEnumerable<DiagnosticResult> PingAgentPlugins(IMessagingServiceProxy proxy, IMessageSubscriber subscriber)
        {
            var agents = LoadAgentFromDb();
            object syncRoot = new object();
            var results = new List<DiagnosticResult>();

            int currentPlugin = 0;
            Parallel.ForEach(agents, agent =>
            {
                if (!GetAgentPlugins(proxy, subscriber, agent, out var plugins, out var error))
                {
                    var pluginResult = new DiagnosticResult
                    {
                        DisplayName = string.Format(Resources.AgentInfrastructureGettingAgentPluginsFailed, agent.Name, agent.Id),
                        CurrentStatus = DiagnosticStatus.Failure,
                        Explanation = string.Format(Resources.AgentInfrastructureGettingAgentPluginsFailedDescription, agent.Name, agent.Id, error)
                    };
                    // Outer iterations run concurrently, so even this failure entry must be added
                    // under the shared lock.
                    lock (syncRoot)
                    {
                        results.Add(pluginResult);
                    }

                    return;
                }

                Parallel.ForEach(plugins, (pluginId) =>
                {
                    var result = _agentInfrastructureDignosticPingService.Ping(proxy, subscriber, agent.Guid.ToString(), pluginId, agents);
                    result.DisplayName = string.Format(Resources.AgentInfrastructurePingAgentSubscriberName, pluginId, agent.Name, agent.Id);

                    lock (syncRoot)
                    {
                        if (result.CurrentStatus != DiagnosticStatus.Success)
                            results.Add(result);

                        // Counts pinged plugins, not agents. An agent whose list fetch failed adds
                        // nothing to this count.
                        currentPlugin++;
                    }
                });
            });

            // Any failed fetch or failed ping leaves results non-empty, so the summary is added
            // only when every fetch and every ping succeeded. The LibCode_SO0_3 success covers no
            // agents, or agents that returned no qualifying plugins.
            if (results.Count == 0 && currentPlugin > 0)
            {
                var result = new DiagnosticResult
                {
                    Explanation = Resources.AgentsPingSuccess,
                    CurrentStatus = DiagnosticStatus.Success
                };
                results.Add(result);
            }
            else if (results.Count == 0)
            {
                var result = new DiagnosticResult
                {
                    Explanation = Resources.LibCode_SO0_3,
                    DisplayName = Resources.LibCode_SO0_3,
                    CurrentStatus = DiagnosticStatus.Success
                };
                results.Add(result);
            }

            return results;
        }

        /// <summary>
        /// Sends GetMessageSubscribers to MessagingServiceCore on the local endpoint and waits up
        /// to DefaultTimeout. It returns true with the list filled, or false with error set on
        /// timeout, a non-success status or any exception. All out values are set first, so they
        /// are defined on every path; endpointId is filled before sending, so callers can still
        /// report it on failure.
        /// </summary>
        private static bool GetSubscribers(IMessagingServiceProxy proxy, IMessageSubscriber subscriber, out string endpointId, out List<string> subscribers, out string error)
        {
            subscribers = new List<string>();
            error = string.Empty;
            endpointId = string.Empty;

            try
            {
                endpointId = proxy.GetLocalEndpointId();
                var pingMessage = new Message(MessageSenderId, endpointId, "MessagingServiceCore", "GetMessageSubscribers");

                CancellationTokenSource tokenSource = new CancellationTokenSource();
                var responseTask = proxy.SendMessageAndWaitForResponse(pingMessage, subscriber,
                    tokenSource.Token);
                // On timeout the token is cancelled and the status name becomes the error. If the
                // task faulted, Wait throws an AggregateException, which the handler below reports
                // through its first inner exception.
                if (!responseTask.Wait(DefaultTimeout))
                {
                    tokenSource.Cancel(false);
                    error = MessageResponseStatus.Timeout.ToString();
                    return false;
                }

                var responseMessage = responseTask.Result;
                if (responseMessage.ResponseStatus != MessageResponseStatus.Success)
                {
                    // The error joins the response status and the raw message data with a colon
                    // and space, so the failure shows both.
                    error = $"{responseMessage.ResponseStatus}: {responseMessage.MessageData}";
                    return false;
                }

                // MessageData must be a JSON array of strings, such as ["A","B"]. A JSON null
                // deserializes to null, AddRange then throws ArgumentNullException, and the
                // general handler records its message.
                subscribers.AddRange(JsonConvert.DeserializeObject<string[]>(responseMessage.MessageData));
                return true;
            }
            catch (AggregateException ae)
            {
                error = ae.InnerExceptions[0].Message;
                return false;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Requests GetPluginList from the AgentService at the agent's Guid endpoint, with the same
        /// timeout, status and exception handling as GetSubscribers. It keeps only the ids of
        /// plugins that qualify for pinging.
        /// </summary>
        private static bool GetAgentPlugins(IMessagingServiceProxy proxy, IMessageSubscriber subscriber, Agent agent, out List<string> pluginIds, out string error)
        {
            pluginIds = new List<string>();
            error = string.Empty;

            try
            {
                var requestMessage = new Message(MessageSenderId, agent.Guid.ToString(), "AgentService", "GetPluginList")
                {
                    Timeout = DefaultTimeout
                };

                CancellationTokenSource tokenSource = new CancellationTokenSource();
                var responseTask = proxy.SendMessageAndWaitForResponse(requestMessage, subscriber, tokenSource.Token);
                if (!responseTask.Wait(DefaultTimeout))
                {
                    tokenSource.Cancel(false);
                    error = MessageResponseStatus.Timeout.ToString();
                    return false;
                }

                var responseMessage = responseTask.Result;
                if (responseMessage.ResponseStatus != MessageResponseStatus.Success)
                {
                    error = $"{responseMessage.ResponseStatus}: {responseMessage.MessageData}";
                    return false;
                }

                // Json.NET can create PluginList and PluginInfo through their private
                // parameterless constructors. As a result, keys missing from the reply leave empty
                // strings or an empty list rather than nulls.
                var pluginList = JsonConvert.DeserializeObject<PluginList>(responseMessage.MessageData);
                pluginIds = new List<string>();
                foreach (var p in pluginList.plugins)
                {
                    // A plugin is kept when its processType is exe or its mode is active, ignoring
                    // case. So mode Passive with processType EXE is kept, and mode passive with
                    // processType dll is dropped.
                    if (p.processType.Equals("exe", StringComparison.OrdinalIgnoreCase) || p.mode.Equals("active", StringComparison.OrdinalIgnoreCase))
                    {
                        pluginIds.Add(p.id);
                    }
                }

                return true;
            }
            catch (AggregateException ae)
            {
                error = ae.InnerExceptions[0].Message;
                return false;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The lowercase public fields are the JSON property names of one plugin entry in the
        /// GetPluginList reply.
        /// </summary>
        private class PluginInfo
        {
            public string id;
            public string mode;
            public string processType;

            private PluginInfo()
            {
                id = "";
                mode = "";
                processType = "";
            }

        }

        /// <summary>
        /// This is the root object of the GetPluginList reply. Its plugins field starts as an empty
        /// list so the foreach works when the key is absent.
        /// </summary>
        private class PluginList
        {
            public List<PluginInfo> plugins;

            private PluginList()
            {
                plugins = new List<PluginInfo>();
            }
        }

        /// <summary>
        /// Reads the agents whose PollingEngineId is this server's engine id. A NULL column, or a
        /// version string that System.Version cannot parse, throws out of this method. Every caller
        /// runs inside ExecuteInSubscriptionContext, which turns that exception into one failure.
        /// </summary>
        private static List<Agent> LoadAgentFromDb()
        {
            var result = new List<Agent>();
            int engineId = EngineDAL.GetMyEngineId();

            using (var cmd = SqlHelper.GetTextCommand("SELECT AgentId, AgentGuid, Name, AgentVersion FROM AgentManagement_Agents WHERE PollingEngineId=@engineId"))
            {
                cmd.Parameters.Add(new SqlParameter("engineId", SqlDbType.Int) { Value = engineId });

                using (var reader = SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        result.Add(new Agent
                        {
                            Id = reader.GetInt32(0),
                            Guid = reader.GetGuid(1),
                            Name = reader.GetString(2),
                            Version = new Version(reader.GetString(3))
                        });
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Adapts a worker that returns one result to the list-returning shape that
        /// ExecuteInSubscriptionContext expects.
        /// </summary>
        private IDiagnosticResult ExecutePing(Func<IMessagingServiceProxy, IMessageSubscriber, DiagnosticResult> action)
        {
            return ExecuteInSubscriptionContext((proxy, subscriber) =>
            {
                var result = action(proxy, subscriber);
                return new DiagnosticResult[] { result };
            });
        }

        /// <summary>
        /// Builds a new subscriber per call and keeps the subscription open while the worker runs;
        /// ToList forces the worker to finish before the subscription and proxy are disposed. With
        /// five agents, one failed ping is returned as that single result, two failures become a
        /// parent with two children, and no failures return the one summary entry.
        /// </summary>
        private DiagnosticResult ExecuteInSubscriptionContext(Func<IMessagingServiceProxy, IMessageSubscriber, IEnumerable<DiagnosticResult>> action)
        {
            var subscriber = new MessageSubscriber();
            try
            {
                using (var proxy = new MessagingServiceProxy())
                {
                    using (proxy.SubscribeForMessagesWithBatching(subscriber))
                    {
                        var result = action(proxy, subscriber).ToList();
                        // The parent holds only non-success children, and its status comes from
                        // GetComputedStatus. An empty sequence would make FirstOrDefault return
                        // null, which is why each worker here adds a summary entry when nothing
                        // else was added.
                        if (result.Count > 1)
                        {
                            var resultArray = result.ToArray<IDiagnosticResult>();
                            var subResult = new DiagnosticResult
                            {
                                ChildResults = resultArray.Where(r => r.CurrentStatus != DiagnosticStatus.Success).ToArray()
                            };
                            subResult.CurrentStatus = subResult.GetComputedStatus();
                            return subResult;
                        }

                        return result.FirstOrDefault();
                    }
                }
            }
            catch (MessagingServiceProxyConnectionException ex)
            {
                var result = Failure(Resources.AgentInfrastructurePingFailure, ex.Message);
                result.Resolution = Resources.AgentInfrastructureGeneralConnectionResolution;
                return result;
            }
            catch (Exception ex)
            {
                var result = Failure(Resources.AgentInfrastructurePingFailure, ex.Message);
                result.Resolution = Resources.AgentInfrastructureGeneralConnectionResolution;
                return result;
            }
        }

        /// <summary>
        /// Returns false for a null or empty array. Otherwise it reports whether any child has a
        /// non-empty resolution, stopping at the first one found.
        /// </summary>
        private static bool ContainsChildResolution(IDiagnosticResult[] childResults)
        {
            if (childResults == null || childResults.Length == 0) return false;
            foreach (var childResult in childResults)
            {
                if (!string.IsNullOrEmpty(childResult.Resolution))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Both receive methods are empty, so any message delivered through the subscription is
        /// dropped. The subscriber's id is the suite's sender id.
        /// </summary>
        private class MessageSubscriber : IMessageSubscriberWithBatching
        {
            public string SubscriberId => MessageSenderId;

            public void ReceiveMessage(Message message)
            {
            }

            public void ReceiveMessages(Message[] messages)
            {
            }
        }


    }
}
