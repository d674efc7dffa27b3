/*
 * Runs agent-infrastructure diagnostics: a messaging connection check, a ping, version agreement
 * among this engine's agents, a count of agents on 1.0–1.4 versions, a TCP port check under two
 * process names, per-engine agent counts, and a list of agents in status 0 or 11. Checks that need
 * messaging go through ExecuteInSubscriptionContext, which opens a proxy, subscribes a
 * MessageSubscriber, runs a callback and folds several results into one parent. The database
 * checks query AgentManagement_Agents, some through SqlHelper and some on their own SqlConnection.
 * Several public tests post-process a failure to add a default resolution when none is set, and
 * the attributes declare ordering between tests by "Suite.Method" names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.AgentManagement.Messaging.Contract;
using ValteMex.AgentManagement.Messaging.Contract.Exceptions;
using ValteMex.AgentManagement.Messaging.Contract.Subscriptions;
using ValteMex.Data.SQL;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Core.NetworkPorts;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.DALs;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.Agent
{
	using System.Collections.Generic;

	[DiagnosticSuite(typeof(Resources), "AgentInfrastructureDiagnosticsSuiteName",
		EngineOptions = SuiteExecutionEngineOptions.Scheduled | SuiteExecutionEngineOptions.Ondemand | SuiteExecutionEngineOptions.Preflight)]
	public class AgentInfrastructureDiagnosticsSuite : DiagnosticSuite
	{
		/// <summary>
		/// Serves both as the sender id given to the ping service and as MessageSubscriber's
		/// SubscriberId, so both report the suite's class name.
		/// </summary>
		private const string MessageSenderId = nameof(AgentInfrastructureDiagnosticsSuite);
		private static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(5);
		
		private readonly NetworkPortInspector networkPortInspector;

		private readonly AgentInfrastructureDignosticPingService _agentInfrastructureDignosticPingService;

		public AgentInfrastructureDiagnosticsSuite()
		{
			networkPortInspector = new NetworkPortInspector();
			_agentInfrastructureDignosticPingService = new AgentInfrastructureDignosticPingService(new TaskWaitProvider(), MessageSenderId); 
		}
		
		[Diagnostic(typeof(Resources), "AgentInfrastructureVerifyMessagingConnectionName", Priority = 1, MinVersionString = "2020.2.55120",
			ExecutionOptions = SuiteExecutionScenarioOptions.Manual
							   | SuiteExecutionScenarioOptions.Scheduled
							   | SuiteExecutionScenarioOptions.ShortContext)]
		public IDiagnosticResult VerifyMessagingConnection()
		{
			// Any exception from constructing or querying the proxy becomes a failure result
			// carrying the exception text instead of propagating to the runner.
			try
			{
				using (var proxy = new MessagingServiceProxy())
				{
					// The using block disposes the proxy on both the success and the failure
					// return.
					if (proxy.IsConnected)
					{
						return Success(Resources.AgentInfrastructureVerifyMessagingConnectionSuccess);
					}

					var failure = Failure(Resources.AgentInfrastructureVerifyMessagingConnectionFailure);
					failure.Resolution = Resources.AgentInfrastructureGeneralConnectionResolution;
					return failure;
				}
			}
			catch (Exception e)
			{
				var failure = Failure(Resources.AgentInfrastructureVerifyMessagingConnectionFailureException, e.Message);
				failure.Resolution = Resources.AgentInfrastructureGeneralConnectionResolution;
				return failure;
			}
		}

		/// <summary>
		/// The dependency name is built with nameof, so it stays in step if the suite or
		/// VerifyMessagingConnection is renamed.
		/// </summary>
		[Diagnostic(typeof(Resources), "AgentInfrastructurePingAMSName",
			ExecutionOptions = SuiteExecutionScenarioOptions.Manual
							   | SuiteExecutionScenarioOptions.Scheduled
							   | SuiteExecutionScenarioOptions.PostUpgrade, Priority = 1,
			DependsOn = nameof(AgentInfrastructureDiagnosticsSuite) + "." + nameof(VerifyMessagingConnection), MinVersionString = "2020.2.55120")]
		public IDiagnosticResult PingAMS()
		{
			// Targets the proxy's own local endpoint id with the label "AMS"; ExecutePing wraps
			// the single result, so it comes back from ExecuteInSubscriptionContext unchanged.
			return ExecutePing((proxy, subscriber) => _agentInfrastructureDignosticPingService.Ping(proxy, subscriber, proxy.GetLocalEndpointId(), "AMS"));
		}

		[Diagnostic(typeof(Resources), "AgentInfrastructureAgentVersionComparisonName", Priority = 2, MinVersionString = "2020.2.55120",
			ExecutionOptions = SuiteExecutionScenarioOptions.Scheduled | SuiteExecutionScenarioOptions.Manual,
			DependsOn = nameof(AgentInfrastructureDiagnosticsSuite) + "." + nameof(VerifyMessagingConnection) + ";" + "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck", Timeout = 180000)]
		public IDiagnosticResult VerifyAgentsVersions()
		{
			// With one result the private overload's result is returned as is; with several, a
			// parent holding only the non-success results is returned.
			var result = ExecuteInSubscriptionContext(VerifyAgentsVersions);
			// A resolution already on the result or on any child is kept; the generic resolution
			// is added only when neither has one.
			if (result.CurrentStatus == DiagnosticStatus.Failure && string.IsNullOrEmpty(result.Resolution))
			{
				if (!ContainsChildResolution(result.ChildResults))
					result.Resolution =
						Resources.AgentInfrastructureAgentVersionComparisonResolution;
			}
			return result;
		}

		[Diagnostic(typeof(Resources), "AgentInfrastructureCheckPotentialAgentRebootRequirementName", Timeout = 20000,
			ExecutionOptions = SuiteExecutionScenarioOptions.PostUpgrade,
			PreflightRole = PreflightSuiteRole.PreDatabaseChanges,
			KnowledgeBaseId = "MT35782", DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck")]
		public IDiagnosticResult CheckPotentialAgentRebootRequirement()
		{
			// LIKE '1.4.%' needs a dot after the minor number, so "1.4.12" is counted but "1.40.0"
			// is not.
			using (var cmd = SqlHelper.GetTextCommand(@"SELECT COUNT([AgentId])
  FROM [AgentManagement_Agents]
  WHERE AgentVersion LIKE '1.0.%' OR AgentVersion LIKE '1.1.%' OR AgentVersion LIKE '1.2.%' OR AgentVersion LIKE '1.3.%' OR AgentVersion LIKE '1.4.%'"))
			{
				var count = SqlHelper.ExecuteScalar(cmd);
				// A null or DBNull scalar is treated as a count of zero.
				var result = count != null && count != DBNull.Value ? Convert.ToInt32(count) : 0;
				// A single matching agent is enough for a Warning; the command is disposed before
				// either return.
				if (result > 0)
				{
					return new DiagnosticResult
					{
						Explanation = Resources.AgentInfrastructureSomeAgentsMayRequireRebootExplanation,
						Resolution = Resources.AgentInfrastructureSomeAgentsMayRequireRebootResolution,
						CurrentStatus = DiagnosticStatus.Warning,
						KnowledgeBaseId = "MT35782"
					};
				}
			}

			return new DiagnosticResult
			{
				Explanation = Resources.AgentInfrastructureNoAgentsWillRequireReboot,
				CurrentStatus = DiagnosticStatus.Success
			};
		}

		[Diagnostic(typeof(Resources), "AgentInfrastructureCheckStandaloneWebSocketsPortName", Priority = 1,
			ExecutionOptions = SuiteExecutionScenarioOptions.Manual
							   | SuiteExecutionScenarioOptions.Scheduled
							   | SuiteExecutionScenarioOptions.PostUpgrade)]
		public IDiagnosticResult StandaloneWebSocketsPort()
		{
			// The second check runs only when the first fails and replaces its result entirely, so
			// a double failure reports only the x64 process name.
			var result = networkPortInspector.CheckTcpPort(17791, "ValteMex.BusinessLayerHost", false, Success, Failure);
			
			if (result.CurrentStatus == DiagnosticStatus.Failure)
			{
				result = networkPortInspector.CheckTcpPort(17791, "ValteMex.BusinessLayerHostx64", false, Success, Failure);
			}

			return result;
		}

		[Diagnostic(typeof(Resources), "AgentInfrastructureCheckNumberOfAgentsName", Timeout = 180000, Priority = 2,
		MinVersionString = "2020.2.55120",
		ExecutionOptions = SuiteExecutionScenarioOptions.Manual
						   | SuiteExecutionScenarioOptions.Scheduled,
		DependsOn =
		nameof(AgentInfrastructureDiagnosticsSuite) + "." + nameof(VerifyMessagingConnection))]
		public IDiagnosticResult CheckNumberOfAgentsTest()
		{
			// Database errors from CheckNumberOfAgents are not caught here. CheckNumberOfAgents
			// never sets Resolution, so every failure it returns gets this default.
			var result = CheckNumberOfAgents();
			if (result.CurrentStatus == DiagnosticStatus.Failure && string.IsNullOrEmpty(result.Resolution))
			{
				result.Resolution =
					Resources.AgentInfrastructureCheckNumberOfAgentsResolution;
			}

			return result;
		}

		[Diagnostic(typeof(Resources), "AgentInfrastructureCheckConnectionsName", Priority = 2,
		ExecutionOptions = SuiteExecutionScenarioOptions.Manual
						   | SuiteExecutionScenarioOptions.Scheduled)]
		[Messages(typeof(Resources), null, new[] { "AgentInfrastructureCheckConnectionWarningIP" }, new[] { "AgentInfrastructureCheckConnectionSuccess" })]
		public IDiagnosticResult CheckConnections()
		{
			// The test's name resource serves as the message for both the warning and the success
			// result, and the count is passed alongside it.
			string successHeader = Resources.AgentInfrastructureCheckConnectionsName;
			int count = GetUnknownAgentCount();

			// Any non-zero count gives a Warning whose text adds a blank line and then up to five
			// agent listings.
			if (count != 0)
				return Warning($"{successHeader}{Environment.NewLine}{Environment.NewLine}{FormatFailedAgentsTable()}", count);

			return Success(successHeader, count);
		}

		private int GetUnknownAgentCount()
		{
			using (SqlConnection dbConnection = DatabaseFunctions.CreateConnection())
			using (SqlCommand command = new SqlCommand(@"SELECT COUNT(DISTINCT AgentId)
                                   FROM AgentManagement_Agents
                                   WHERE AgentStatus IN(0,11)", dbConnection))
			{
				try
				{
					// COUNT yields a row even when nothing matches, and it arrives boxed as Int32,
					// so the unboxing cast gives 0 rather than failing.
					return (int) command.ExecuteScalar();
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
		}

		/// <summary>
		/// As an iterator, the query runs only when the result is enumerated, and the connection
		/// and reader stay open until enumeration ends or the enumerator is disposed. It uses the
		/// same status filter as GetUnknownAgentCount, but without ORDER BY, so which five rows
		/// come back is up to the server. A NULL Name or IP makes GetString throw.
		/// </summary>
		private IEnumerable<ExtendedAgentInfo> GetTopFiveMostFailedActions()
		{
			using (SqlConnection dbConnection = DatabaseFunctions.CreateConnection())
			using (SqlCommand command = new SqlCommand(@"SELECT TOP 5 Name, IP, PollingEngineId
                                  FROM AgentManagement_Agents
                                  WHERE AgentStatus IN(0,11)", dbConnection))
			{
				using (IDataReader reader = SqlHelper.ExecuteReader(command))
				{
					while (reader.Read())
					{
						yield return new ExtendedAgentInfo
						{
							Name = reader.GetString(0),
							AgentIp = reader.GetString(1),
							EngineId = reader.GetInt32(2)
						};
					}
				}
			}
		}

		private string FormatFailedAgentsTable()
		{
			var records = GetTopFiveMostFailedActions();
			// string.Join enumerates the iterator once, which runs the query; each agent gives
			// three lines, so two agents give six lines.
			return string.Join(Environment.NewLine, records.Select(a => FormatFailedAgents(a)));
		}

		private string FormatFailedAgents(ExtendedAgentInfo record)
		{
			if (record == null)
			{
				return string.Empty;
			}
			// Tab characters line up the three values under their labels.
			return "Agent Name: \t " + record.Name + Environment.NewLine +
			       "AgentIP: \t \t " + record.AgentIp + Environment.NewLine +
			       $"EngineIP: \t {record.EngineId}";
		}

		/// <summary>
		/// Only agents of the local engine are compared. The highest Version wins, and each agent
		/// that differs gets its own failure: versions 2.0.1, 2.0.1 and 1.9 give newest 2.0.1 and
		/// one failure, for the 1.9 agent.
		/// </summary>
		private IEnumerable<DiagnosticResult> VerifyAgentsVersions(IMessagingServiceProxy proxy, IMessageSubscriber subscriber)
		{
			var result = new List<DiagnosticResult>();
			var agents = LoadAgentFromDb();

			// No agents on this engine gives a single success with LibCode_SO0_1.
			if (agents.Count() == 0)
			{
				result.Add(Success(Resources.LibCode_SO0_1));
				return result;
			}
			// Version compares numerically by component, so 10.0 ranks above 9.9, unlike string
			// ordering.
			var newestVersion = agents.OrderByDescending(agent => agent.Version).First().Version;
			result = agents.Where(agent => !agent.Version.Equals(newestVersion)).Select(agent =>
			{
				var diagResult = Failure(Resources.AgentInfrastructureAgentVersionComparisonFailure, agent.Name, agent.Version.ToString(), newestVersion?.ToString());
				diagResult.Resolution = string.Format(Resources.AgentInfrastructureAgentVersionComparisonResolution);
				return diagResult;
			}).ToList();

			// An empty list means every agent matched the newest version.
			if (result.Count == 0)
			{
				result.Add(Success(Resources.AgentInfrastructureAgentVersionComparisonSuccess));
			}

			return result;
		}

		private DiagnosticResult CheckNumberOfAgents()
		{
			var engines = LoadEnginesFromDb();
			// Starts as Success with a leading newline, and each engine appends one line; with no
			// engines the result is Success with just that newline.
			var result = new DiagnosticResult() { CurrentStatus = DiagnosticStatus.Success, Explanation = "\n" };
			foreach (var engine in engines)
			{
				// Up to 1000 agents on an engine is within the limit, and more than 1000 fails the
				// whole result. Example: engines with 800 and 1200 agents give Failure with two
				// lines, because once set to Failure the status never returns to Success.
				if (engine.NumberOfAgents <= 0)
				{
					result.Explanation += Resources.LibCode_SO0_1 + ".\n";
				}
				else if (engine.NumberOfAgents <= 1000)
				{
					result.Explanation += string.Format(Resources.AgentInfrastructureCheckNumberOfAgentsNotExceededMessage, engine.ServerName, engine.IP, engine.NumberOfAgents) + "\n";
				}
				else if (engine.NumberOfAgents > 1000)
				{
					result.CurrentStatus = DiagnosticStatus.Failure;
					result.Explanation += string.Format(Resources.AgentInfrastructureCheckNumberOfAgentsExceededMessage, engine.ServerName, engine.IP, engine.NumberOfAgents) + "\n";
				}
			}
			return result;
		}


		private class PluginList
		{
			public List<PluginInfo> plugins;

			private PluginList()
			{
				this.plugins = new List<PluginInfo>();
			}
		}

		private class PluginInfo
		{
			public string id;
			public string mode;
			public string processType;

			private PluginInfo()
			{
				this.id = "";
				this.mode = "";
				this.processType = "";
			}
		}

		/// <summary>
		/// Discards every message it receives; it only gives the subscription a subscriber
		/// identified by MessageSenderId.
		/// </summary>
		private class MessageSubscriber : IMessageSubscriberWithBatching
		{
			public void ReceiveMessage(Message message)
			{
			}

			public void ReceiveMessages(Message[] messages)
			{
			}

			public string SubscriberId
			{
				get { return MessageSenderId; }
			}
		}

		/// <summary>
		/// Only agents of the engine returned by EngineDAL.GetMyEngineId are loaded. A version
		/// string that Version cannot parse throws here, and inside ExecuteInSubscriptionContext
		/// that exception becomes a failure result.
		/// </summary>
		private static IEnumerable<Agent> LoadAgentFromDb()
		{
			var result = new List<Agent>();
			var engineId = EngineDAL.GetMyEngineId();
			using (var cmd = SqlHelper.GetTextCommand(@"SELECT AgentId, AgentGuid, Name, AgentVersion FROM AgentManagement_Agents WHERE PollingEngineId=@engineId"))
			{
				cmd.Parameters.Add(new SqlParameter("engineId", SqlDbType.Int) { Value = engineId });
				using (var dbReader = SqlHelper.ExecuteReader(cmd))
				{
					while (dbReader.Read())
					{
						result.Add(new Agent
						{
							Id = dbReader.GetInt32(0),
							Guid = dbReader.GetGuid(1),
							Name = dbReader.GetString(2),
							Version = new Version(dbReader.GetString(3))
						});
					}
				}
			}
			return result;
		}

		private static IEnumerable<PollingEngine> LoadEnginesFromDb()
		{
			var result = new List<PollingEngine>();
			// The ServerName IS NOT NULL filter drops agents whose PollingEngineId has no Engines
			// row, so this LEFT JOIN behaves like an inner join. Each row is one engine with the
			// number of agents assigned to it.
			using (var cmd = SqlHelper.GetTextCommand(@"SELECT engines.[ServerName], engines.[IP], COUNT(agents.[PollingEngineId])
                              FROM [AgentManagement_Agents] AS agents
                              LEFT JOIN [Engines] As engines
                              ON agents.[PollingEngineId] = engines.[EngineID] WHERE engines.[ServerName] IS NOT NULL
                              GROUP BY agents.[PollingEngineId], engines.[ServerName], engines.[IP];"))
			{
				using (var dbReader = SqlHelper.ExecuteReader(cmd))
				{
					while (dbReader.Read())
					{
						result.Add(new PollingEngine
						{
							ServerName = dbReader.GetString(0),
							IP = dbReader.GetString(1),
							NumberOfAgents = dbReader.GetInt32(2)
						});
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Adapts a single-result callback to the enumerable contract by wrapping it in a
		/// one-element array.
		/// </summary>
		private IDiagnosticResult ExecutePing(Func<IMessagingServiceProxy, IMessageSubscriber, DiagnosticResult> action)
		{
			return ExecuteInSubscriptionContext((proxy, subscriber) =>
			{
				var result = action(proxy, subscriber);
				return new[] { result };
			});
		}

		/// <summary>
		/// The subscription is disposed before the proxy, and both are disposed before returning.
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
						// ToList forces the callback to run while the subscription is still
						// active, so a lazily built sequence cannot run after disposal.
						var multipleResults = action(proxy, subscriber).ToList();
						// Zero results returns null from FirstOrDefault, and one result is
						// returned as is.
						if (multipleResults.Count <= 1)
						{
							return multipleResults.FirstOrDefault();
						}
						var childResults = multipleResults.ToArray<IDiagnosticResult>();
						// Successful results are dropped from the parent, so several all-success
						// results give a parent with no children, and its status comes from
						// GetComputedStatus.
						var res = new DiagnosticResult() { ChildResults = childResults.Where(r => r.CurrentStatus != DiagnosticStatus.Success).ToArray() };
						res.CurrentStatus = res.GetComputedStatus();
						return res;
					}
				}
			}
			catch (MessagingServiceProxyConnectionException ex)
			{
				var result = Failure(Resources.AgentInfrastructurePingFailure, ex.Message);
				result.Resolution = Resources.AgentInfrastructureGeneralConnectionResolution;
				return result;
			}
			catch (Exception e)
			{
				var result = Failure(Resources.AgentInfrastructurePingFailure, e.Message);
				result.Resolution = Resources.AgentInfrastructureGeneralConnectionResolution;
				return result;
			}
		}

		/// <summary>
		/// Returns true at the first child with a non-empty Resolution; a null or empty array gives
		/// false.
		/// </summary>
		private static bool ContainsChildResolution(IDiagnosticResult[] childResults)
		{
			if (childResults != null && childResults.Length > 0)
			{
				foreach (var result in childResults)
				{
					if (!string.IsNullOrEmpty(result.Resolution))
						return true;
				}
			}
			return false;
		}
	}
}
