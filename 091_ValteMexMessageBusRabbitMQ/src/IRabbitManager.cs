/*
 * Declares the operations for administering a broker node. They cover editing its configuration
 * through a callback over RabbitConfiguration, managing users, controlling the service and
 * enabling plugins. They also cover reading cluster status, joining or leaving a cluster, setting
 * policies, and checks that pair with recovery actions such as force boot.
 */
using System;
using Newtonsoft.Json.Linq;
using ValteMex.MessageBus.RabbitMQ.ErlangConfig;

namespace ValteMex.MessageBus.RabbitMQ
{
	public interface IRabbitManager
	{
		void SetRabbitConfigPath();
		void EditConfig(Action<RabbitConfiguration> edit);
		void AddUser(string username, string password, RabbitManager.UserRole role);
		void DeleteUser(string username);
		void ServiceControl(RabbitManager.ServiceAction action);
		void EnablePlugin(string pluginName);
		RabbitClusterStatus GetClusterStatus();
		void JoinCluster(string otherHostname);
		void LeaveCluster();
		void ForceResetRabbit();
		bool TryRemoveNodeFromCluster(string otherHostname);
		void SetPolicy(string name, string pattern, JObject definition, int priority, string applyTo);
		bool NeedsForceBoot();
		void ForceBoot();
		bool NeedsInconsistentClusterFix(out string hostnameOfInconsistentClusterNode);
		void RestartRabbit();
		bool IsUserMissing(string userName);
		void RestartRabbitAppOnly();
	}
}
