/*
 * Serializable record of one plugin on an agent. Status holds a raw AgentPluginModuleStatus code
 * compared as an int, and PluginId is matched case-sensitively against required plugin IDs.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Agent
{
    [DataContract(Name = "AgentPluginInfo", Namespace = "http://schemas.valtemex.com/2008/Core"), System.Serializable]
    public class AgentPluginInfo
    {
        [DataMember]
        public int AgentId { get; set; }

        [DataMember]
        public string PluginId { get; set; }

        [DataMember]
        public int Status { get; set; }

        [DataMember]
        public string StatusMessage { get; set; }
    }
}
