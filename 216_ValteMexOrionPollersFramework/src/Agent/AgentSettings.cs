using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Pollers.Framework.SNMP;

namespace ValteMex.Orion.Pollers.Framework.Agent
{
    /// <summary>
    /// A node polled through its agent: the agent's address and, when the node also speaks SNMP,
    /// its SNMP settings.
    /// </summary>
    [Serializable]
    [DataContract(Name = "AgentSettings", Namespace = "http://schemas.valtemex.com/2008/Pollers")]
    public class AgentSettings : SettingsBase
    {
        [DataMember]
        public string AgentAddress { get; set; }

        [DataMember]
        public SnmpSettings SnmpSettings { get; set; }

        public override object Clone()
        {
            return new AgentSettings
            {
                AgentAddress = AgentAddress,
                SnmpSettings = SnmpSettings == null ? null : (SnmpSettings)SnmpSettings.Clone()
            };
        }
    }
}
