using System;
using System.Net;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Credentials;

namespace ValteMex.Orion.Pollers.Framework.SNMP
{
    /// <summary>
    /// SNMP settings of a job: how many rows one request may bring, retries and timeout (ms).
    /// </summary>
    [Serializable]
    [DataContract(Name = "SnmpGlobalSettings", Namespace = "http://schemas.valtemex.com/2008/Pollers")]
    public class SnmpGlobalSettings : GlobalSettingsBase
    {
        public SnmpGlobalSettings()
        {
            MaxReplies = 5;
            RequestRetries = 0;
            RequestTimeout = 3000;
        }

        [DataMember]
        public int MaxReplies { get; set; }

        [DataMember]
        public int RequestRetries { get; set; }

        [DataMember]
        public int RequestTimeout { get; set; }

        [DataMember]
        public bool VulnerabilityCheckDisabled { get; set; }

        [DataMember]
        public bool HsrpEnabled { get; set; }
    }

    /// <summary>
    /// SNMP agent of one node.
    /// </summary>
    [Serializable]
    [DataContract(Name = "SnmpSettings", Namespace = "http://schemas.valtemex.com/2008/Pollers")]
    public class SnmpSettings : SettingsBase
    {
        public SnmpSettings()
        {
            AgentPort = 161;
            ProtocolVersion = SNMPVersion.SNMP2c;
        }

        [DataMember]
        public IPAddress TargetIP { get; set; }

        [DataMember]
        public int AgentPort { get; set; }

        [DataMember]
        public SNMPVersion ProtocolVersion { get; set; }

        public override object Clone()
        {
            return new SnmpSettings { TargetIP = TargetIP, AgentPort = AgentPort, ProtocolVersion = ProtocolVersion };
        }
    }
}
