/*
 * Builds a progress snapshot for an agent deployment. It asks AgentDeploymentStatusInfo for the
 * overall status, then sets a percentage and a stage message from the agent's status and the
 * number of required plugins still missing. The required plugins are read into a list once, so the
 * status check and the count see the same items.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using ValteMex.Orion.Core.Common.Strings;

namespace ValteMex.Orion.Core.Common.Agent
{
    [DataContract(Name = "AgentDeploymentInfo", Namespace = "http://schemas.valtemex.com/2008/Core"), System.Serializable]
    public class AgentDeploymentInfo
    {
        [DataMember]
        public AgentInfo Agent { get; set; }

        [DataMember]
        public string StageMessage { get; set; }

        [DataMember]
        public int Progress { get; set; }

        [DataMember]
        public AgentDeploymentStatusInfo StatusInfo { get; set; }

        public static AgentDeploymentInfo Calculate(AgentInfo agentInfo, IEnumerable<string> requiredPlugins, string stageMessage = null)
        {
            var pluginList = requiredPlugins.ToList();
            // A null agentInfo makes this call throw ArgumentNullException before any property of
            // it is read.
            var statusInfo = AgentDeploymentStatusInfo.GetDeploymentStatusInfo(agentInfo, pluginList);

            var info = new AgentDeploymentInfo()
            {
                StageMessage = stageMessage ?? Resources.AgentDeployment_Progress_InstallingAgent,
                Agent = agentInfo,
                StatusInfo = statusInfo
            };

            // While the agent reboots, progress is -1 and the reboot text replaces any stage
            // message the caller passed.
            if (agentInfo.AgentStatus == (int)AgentManagement.Contract.AgentStatus.AM_AS_REBOOTING)
            {
                info.Progress = -1;
                info.StageMessage = Resources.AgentDeployment_Progress_Rebooting;
            }
            else
            {
                // The agent itself counts as one unit next to its plugins. With 3 required plugins
                // and 1 missing, pluginsCount is 4, completed is 3 and progress is 75. Integer
                // division truncates, so 2 of 3 gives 66, and with no required plugins a ready
                // agent reports 100.
                var pluginsCount = pluginList.Count + 1;
                var missingPlugins = agentInfo.GetMissingPlugins(pluginList).Count;
                var completedPlugins = pluginsCount - missingPlugins;

                // Only a ready agent gets a computed percentage; every other status that is not
                // rebooting reports a fixed 5.
                info.Progress = agentInfo.AgentStatus == (int)AgentManagement.Contract.AgentStatus.AM_AS_READY
                    ? completedPlugins*100/pluginsCount
                    : 5; // 5% - Give some feedback to UI that job is progressing

                if (info.StageMessage == Resources.AgentDeployment_Progress_Rebooting)
                {
                    info.StageMessage = stageMessage ?? Resources.AgentDeployment_Progress_InstallingAgent;
                }
            }

            return info;
        }
    }
}
