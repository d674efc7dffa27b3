using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using ValteMex.Common.Utility;
using ValteMex.Logging;
using ValteMex.MessageBus.RabbitMQ.RabbitManagement;
using RegistryHelper = ValteMex.MessageBus.RabbitMQ.RabbitManagement.RegistryHelper;

namespace ValteMex.MessageBus.RabbitMQ
{
	/// <summary>
	/// Manages the local broker through its rabbitmqctl, rabbitmq-plugins and rabbitmq-service
	/// scripts. A step that fails throws RabbitManagementException, except where a method reports
	/// the outcome itself.
	/// </summary>
	public class RabbitManager : IRabbitManager
	{
		/// <summary>
		/// Management tag given to a user; None gives no tag.
		/// </summary>
		public enum UserRole
		{
			None,
			Administrator,
			Monitoring,
			Management,
			PolicyMaker
		}

		/// <summary>
		/// Verbs of rabbitmq-service.bat.
		/// </summary>
		public enum ServiceAction
		{
			Start,
			Stop,
			Install
		}

		private const string ForceBootNeededLogText = "timeout_waiting_for_tables";
		private static readonly Regex InconsistentClusterLogText = new Regex(
			@"inconsistent_cluster,""Node 'rabbit@[^']+' thinks it's clustered with node 'rabbit@(?<node>[^']+)'");

		private static readonly Log Log = new Log();

		private readonly string _rabbitBase;
		private readonly RabbitCommandEnvironment _commandEnvironment;
		private readonly RabbitCommandFactory _commandFactory;
		private readonly RabbitServiceControl _serviceControl;
		private readonly RabbitConfigurationHelper _configurationHelper;
		private readonly RabbitDatabaseFilesHelper _databaseFilesHelper;
		private readonly RabbitLogHelper _logHelper;

		/// <summary>
		/// Sets ERLANG_HOME from the registry first, so a machine without Erlang fails here.
		/// </summary>
		/// <param name="rabbitPath">Broker installation folder, holding sbin\.</param>
		/// <param name="rabbitBase">Broker data folder (RABBITMQ_BASE), holding rabbitmq.config, db\ and log\.</param>
		public RabbitManager(string rabbitPath, string rabbitBase)
		{
			_rabbitBase = rabbitBase ?? throw new ArgumentNullException(nameof(rabbitBase));
			var environmentHelper = new EnvironmentHelper();
			var serviceHelper = new ServiceHelper();
			var fileSystem = new FileSystem();

			_commandEnvironment = new RabbitCommandEnvironment(rabbitPath, environmentHelper, new RegistryHelper(), new ProcessRunner(), serviceHelper);
			_commandEnvironment.Initialize();
			_commandFactory = new RabbitCommandFactory(_commandEnvironment);
			_serviceControl = new RabbitServiceControl(_commandFactory, serviceHelper,
				TimeSpan.FromMinutes(5), TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(5));
			_configurationHelper = new RabbitConfigurationHelper(rabbitBase);
			_databaseFilesHelper = new RabbitDatabaseFilesHelper(Path.Combine(rabbitBase, "db"), fileSystem);
			_logHelper = new RabbitLogHelper(Path.Combine(rabbitBase, "log"), _commandFactory, fileSystem, environmentHelper, new FileHelper());
		}

		/// <summary>
		/// Points the scripts run from this process at the data folder and its configuration file.
		/// </summary>
		public void SetRabbitConfigPath()
		{
			_commandEnvironment.EnvironmentHelper.SetVariable("RABBITMQ_BASE", _rabbitBase);
			_commandEnvironment.EnvironmentHelper.SetVariable("RABBITMQ_CONFIG_FILE", _configurationHelper.ConfigFile);
		}

		public void EditConfig(Action<RabbitConfiguration> edit)
		{
			_configurationHelper.EditConfigurationFile(edit);
		}

		public void AddUser(string username, string password, UserRole role)
		{
			_commandFactory.CreateAddUserCommand(username, password, role).ExecuteAndThrowOnFailure();
		}

		public void DeleteUser(string username)
		{
			_commandFactory.CreateDeleteUserCommand(username).ExecuteAndThrowOnFailure();
		}

		public void ServiceControl(ServiceAction action)
		{
			switch (action)
			{
				case ServiceAction.Start:
					StartOrThrow();
					break;
				case ServiceAction.Stop:
					_serviceControl.StopOrThrow();
					break;
				case ServiceAction.Install:
					_serviceControl.InstallOrThrow();
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(action), action, null);
			}
		}

		public void EnablePlugin(string pluginName)
		{
			_commandFactory.CreateEnablePluginCommand(pluginName).ExecuteAndThrowOnFailure();
		}

		public RabbitClusterStatus GetClusterStatus()
		{
			var command = _commandFactory.CreateClusterStatusCommand();
			var result = command.Execute();
			command.ThrowExceptionIfFailed(result);
			return RabbitClusterStatus.Parse(result.StandardOutput);
		}

		public void JoinCluster(string otherHostname)
		{
			_commandFactory.CreateJoinClusterCommand(otherHostname).ExecuteAndThrowOnFailure();
		}

		/// <summary>
		/// Resets the node, which leaves its cluster.
		/// </summary>
		public void LeaveCluster()
		{
			_commandFactory.CreateResetCommand().ExecuteAndThrowOnFailure();
		}

		/// <summary>
		/// Runs force_reset; when that fails, the service is stopped, the node's database deleted
		/// and the service started again.
		/// </summary>
		public void ForceResetRabbit()
		{
			var command = _commandFactory.CreateForceResetCommand();
			if (command.Execute().IsSuccessful)
				return;

			Log.WarnFormat("{0} failed; deleting the local RabbitMQ database instead.", command.Name);
			_serviceControl.StopOrThrow();
			_databaseFilesHelper.DeleteLocalRabbitDatabase();
			StartOrThrow();
		}

		/// <summary>
		/// Forgets the other node while this one runs; if that fails, again with this node stopped.
		/// </summary>
		public bool TryRemoveNodeFromCluster(string otherHostname)
		{
			try
			{
				if (_commandFactory.CreateForgetClusterNodeOnlineCommand(otherHostname).Execute().IsSuccessful)
					return true;

				Log.WarnFormat("Could not remove node {0} online; trying offline.", otherHostname);
				return _serviceControl.TryStop()
					&& _commandFactory.CreateForgetClusterNodeOfflineCommand(otherHostname).Execute().IsSuccessful
					&& _serviceControl.TryStart();
			}
			catch (Exception e)
			{
				Log.Error($"Failed to remove node {otherHostname} from the cluster", e);
				return false;
			}
		}

		public void SetPolicy(string name, string pattern, JObject definition, int priority, string applyTo)
		{
			_commandFactory.CreateSetPolityCommand(name, pattern, definition, priority, applyTo).ExecuteAndThrowOnFailure();
		}

		/// <summary>
		/// The node's log shows it gave up waiting for its cluster peers' tables.
		/// </summary>
		public bool NeedsForceBoot()
		{
			return _logHelper.TryToReadRabbitLogTail(out var logTail) && logTail.Contains(ForceBootNeededLogText);
		}

		public void ForceBoot()
		{
			_commandFactory.CreateForceBootCommand().ExecuteAndThrowOnFailure();
		}

		/// <summary>
		/// The node's log reports an inconsistent cluster; the out value is the host of the node
		/// that disagrees.
		/// </summary>
		public bool NeedsInconsistentClusterFix(out string hostnameOfInconsistentClusterNode)
		{
			hostnameOfInconsistentClusterNode = null;
			if (!_logHelper.TryToReadRabbitLogTail(out var logTail))
				return false;

			var match = InconsistentClusterLogText.Match(logTail);
			if (match.Success)
				hostnameOfInconsistentClusterNode = match.Groups["node"].Value;
			return match.Success;
		}

		public void RestartRabbit()
		{
			_serviceControl.StopOrThrow();
			StartOrThrow();
		}

		/// <summary>
		/// list_users prints one user a line, the name before a tab.
		/// </summary>
		public bool IsUserMissing(string userName)
		{
			var command = _commandFactory.CreateListUsersCommand();
			var result = command.Execute();
			command.ThrowExceptionIfFailed(result);
			return !result.StandardOutput
				.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
				.Any(line => line.Split('\t')[0] == userName);
		}

		public void RestartRabbitAppOnly()
		{
			_commandFactory.CreateStopAppCommand().ExecuteAndThrowOnFailure();
			_commandFactory.CreateStartAppCommand().ExecuteAndThrowOnFailure();
		}

		private void StartOrThrow()
		{
			if (!_serviceControl.TryStart())
				throw new RabbitManagementException("Failed to start service " + _serviceControl.ServiceName);
		}
	}
}
