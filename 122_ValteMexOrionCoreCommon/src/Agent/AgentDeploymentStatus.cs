/*
 * Lists the states an agent deployment can report. It is serialized as a data contract whose wire
 * values are the explicit Value strings rather than the numbers, so renaming a member keeps
 * existing data readable only if its Value text is kept.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Agent
{
    [DataContractAttribute(Name = "AgentDeploymentStatus", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public enum AgentDeploymentStatus
    {
        [EnumMemberAttribute(Value = "InProgress")] InProgress = 0,
        [EnumMemberAttribute(Value = "Finished")] Finished = 1,
        [EnumMemberAttribute(Value = "Failed")] Failed = 2,
        [EnumMemberAttribute(Value = "PendingReboot")] PendingReboot = 3,
        [EnumMemberAttribute(Value = "PluginsRequired")] PluginsRequired = 4,
        [EnumMemberAttribute(Value = "PendingPluginInstallation")] PendingPluginInstallation = 5
    }
}
