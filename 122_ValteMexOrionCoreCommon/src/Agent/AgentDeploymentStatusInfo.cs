/*
 * Reduces an agent's raw state to a single deployment status with a message, checked in three
 * stages: connection, then agent status, then plugins. GetDeploymentStatusInfo moves to the next
 * stage only while the current one reports Finished, so the first stage that is not finished
 * decides the result. Raw numeric codes are cast to enums, and values without a matching case
 * become Failed with a fixed English message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ValteMex.AgentManagement.Contract;
using ValteMex.Orion.Core.Common.Agent;

namespace ValteMex.Orion.Core.Common.Agent
{
    [DataContract(Name = "AgentDeploymentStatusInfo", Namespace = "http://schemas.valtemex.com/2008/Core"), System.Serializable]
    public class AgentDeploymentStatusInfo
    {
       /// <summary>
       /// Delegates with an empty message, so StatusMessage is never null when this overload is
       /// used.
       /// </summary>
       public AgentDeploymentStatusInfo(int agentId, AgentDeploymentStatus status)
           : this(agentId, status, string.Empty)
        {
        }

        public AgentDeploymentStatusInfo(int agentId, AgentDeploymentStatus status, string message)
        {
            AgentId = agentId;
            Status = status;
            StatusMessage = message;
        }

        [DataMember]
        public int AgentId { get; set; }

        [DataMember]
        public AgentDeploymentStatus Status { get; set; }

        [DataMember]
        public string StatusMessage { get; set; }

        /// <summary>
        /// Maps the connection state to a status and carries the connection message for every case
        /// except CS_OK.
        /// </summary>
        private static AgentDeploymentStatusInfo GetConnectionStatus(AgentInfo agentInfo)
        {
            switch ((ConnectionStatus)agentInfo.ConnectionStatus)
            {
                // Discovery problems, even an error, are reported as still in progress rather than
                // failed.
                case ConnectionStatus.CS_DiscoveryError:
                case ConnectionStatus.CS_DiscoveryRequested:
                case ConnectionStatus.CS_NotDiscovered:
                    return new AgentDeploymentStatusInfo(agentInfo.AgentId, AgentDeploymentStatus.InProgress,
                        agentInfo.ConnectionStatusMessage);
                case ConnectionStatus.CS_Connecting:
                    // Connecting is a failure unless the agent is rebooting. In that case the
                    // agent message is used, because the connection drop is expected.
                    if (agentInfo.AgentStatus == (int)AgentManagement.Contract.AgentStatus.AM_AS_REBOOTING)
                    {
                        return new AgentDeploymentStatusInfo(agentInfo.AgentId, AgentDeploymentStatus.InProgress,
                            agentInfo.AgentStatusMessage);
                    }

                    return new AgentDeploymentStatusInfo(agentInfo.AgentId, AgentDeploymentStatus.Failed,
                        agentInfo.ConnectionStatusMessage);
                case ConnectionStatus.CS_ReconnectError:
                case ConnectionStatus.CS_ConnectionError:
                    return new AgentDeploymentStatusInfo(agentInfo.AgentId, AgentDeploymentStatus.Failed,
                        agentInfo.ConnectionStatusMessage);
                case ConnectionStatus.CS_OK:
                    // Only CS_OK lets GetDeploymentStatusInfo go on to check the agent status.
                    return new AgentDeploymentStatusInfo(agentInfo.AgentId, AgentDeploymentStatus.Finished);
                default:
                    return new AgentDeploymentStatusInfo(agentInfo.AgentId, AgentDeploymentStatus.Failed,
                        "Unknown Agent Connection State");
            }
        }

        /// <summary>
        /// Maps the agent's own status code. A missing plugin or an error fails the deployment, a
        /// reboot keeps it in progress, and an update waits for a reboot.
        /// </summary>
        private static AgentDeploymentStatusInfo GetAgentStatus(AgentInfo agentInfo)
        {
            switch ((AgentManagement.Contract.AgentStatus) agentInfo.AgentStatus)
            {
                case AgentManagement.Contract.AgentStatus.AM_AS_MISSING_PLUGIN:
                case AgentManagement.Contract.AgentStatus.AM_AS_ERROR:
                    return new AgentDeploymentStatusInfo(agentInfo.AgentId, AgentDeploymentStatus.Failed,
                        agentInfo.AgentStatusMessage);
                case AgentManagement.Contract.AgentStatus.AM_AS_REBOOTING:
                    return new AgentDeploymentStatusInfo(agentInfo.AgentId, AgentDeploymentStatus.InProgress,
                        agentInfo.AgentStatusMessage);
                case AgentManagement.Contract.AgentStatus.AM_AS_UPDATING:
                    return new AgentDeploymentStatusInfo(agentInfo.AgentId, AgentDeploymentStatus.PendingReboot,
                        agentInfo.AgentStatusMessage);

                // These are OK
                case AgentManagement.Contract.AgentStatus.AM_AS_READY:
                // These statuses count as a working agent, so the plugin stage is checked next.
                case AgentManagement.Contract.AgentStatus.AM_AS_UPDATING_CONFIGURATION:
                case AgentManagement.Contract.AgentStatus.AM_AS_MISSING_PSP_SUPPORT:
                case AgentManagement.Contract.AgentStatus.AM_AS_UPDATING_AUTH_CREDENTIALS:
                case AgentManagement.Contract.AgentStatus.AM_AS_UPDATE_RESTART:
                    return new AgentDeploymentStatusInfo(agentInfo.AgentId, AgentDeploymentStatus.Finished);

                default:
                    return new AgentDeploymentStatusInfo(agentInfo.AgentId, AgentDeploymentStatus.Failed,
                        "Unknown Agent State");
            }
        }

        /// <summary>
        /// Checks plugins in a fixed precedence: install or download in progress, then pending
        /// installation, then module error, then missing required plugins. So an agent with one
        /// plugin downloading and another in error reports InProgress, not Failed.
        /// </summary>
        private static AgentDeploymentStatusInfo GetPluginsStatus(AgentInfo agentInfo, IEnumerable<string> requiredPlugins)
        {
            var plugins = agentInfo.Plugins.ToList();
            // The filters are lazy, but they run over a list copied once from Plugins, so every
            // check sees the same snapshot.
            var pending = plugins.Where(p => p.Status == (int) AgentPluginModuleStatus.InstallationInProgress || 
                                             p.Status == (int) AgentPluginModuleStatus.DownloadInProgress);
            if (pending.Any())
            {
                return new AgentDeploymentStatusInfo(agentInfo.AgentId, AgentDeploymentStatus.InProgress,"installing plugin");
            }

            pending = plugins.Where(p => p.Status == (int)AgentPluginModuleStatus.PendingInstallation);
            if (pending.Any())
            {
                return new AgentDeploymentStatusInfo(agentInfo.AgentId, AgentDeploymentStatus.PendingPluginInstallation,"installing plugin");
            }

            pending = plugins.Where(p => p.Status == (int)AgentPluginModuleStatus.ModuleError);
            if (pending.Any())
            {
                // Only the first errored plugin's message is reported; an empty or null one falls
                // back to the generic unknown-error resource.
                var message = pending.First().StatusMessage;
                if (string.IsNullOrEmpty(message))
                {
                    message = Strings.Resources.AgentDeployment_UnknownError;
                }
                
                return new AgentDeploymentStatusInfo(agentInfo.AgentId, AgentDeploymentStatus.Failed, message);
            }

            // Errored plugins count as installed in GetMissingPlugins, but the error check above
            // has already returned for them.
            if (agentInfo.GetMissingPlugins(requiredPlugins).Count > 0)
            {
                return new AgentDeploymentStatusInfo(agentInfo.AgentId, AgentDeploymentStatus.PluginsRequired);
            }

            return new AgentDeploymentStatusInfo(agentInfo.AgentId, AgentDeploymentStatus.Finished);
        }

        /// <summary>
        /// Combines the three stage checks and returns the first result that is not Finished. If
        /// all three finish, the plugin result is returned, which is Finished.
        /// </summary>
        public static AgentDeploymentStatusInfo GetDeploymentStatusInfo(AgentInfo agentInfo, IEnumerable<string> requiredPlugins)
        {
            // Only agentInfo is checked. requiredPlugins is enumerated only when the connection
            // and agent stages both finish and no plugin is pending or in error.
            if (agentInfo == null)
            {
                throw new System.ArgumentNullException("agentInfo");
            }

            var connectionStatus = GetConnectionStatus(agentInfo);
            if (connectionStatus.Status == AgentDeploymentStatus.Finished)
            {
                var agentStatus = GetAgentStatus(agentInfo);
                if (agentStatus.Status == AgentDeploymentStatus.Finished)
                {
                    return GetPluginsStatus(agentInfo, requiredPlugins);
                }

                return agentStatus;
            }

            return connectionStatus;
        }
    }
}
