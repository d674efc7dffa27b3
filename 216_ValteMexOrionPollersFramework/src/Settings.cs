using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Pollers.Framework
{
    /// <summary>
    /// Settings of one protocol shared by all polls of a job (timeouts, retries).
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Pollers")]
    public abstract class GlobalSettingsBase
    {
        /// <summary>
        /// The job runs on the polled node itself (set by the job from its execution mode).
        /// </summary>
        [DataMember]
        public bool LocalMode { get; set; }
    }

    /// <summary>
    /// Settings of one polled node (address, port, protocol version), one kind per protocol; a job
    /// description holds them under this base.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Pollers")]
    [KnownType(typeof(SNMP.SnmpSettings))]
    [KnownType(typeof(ICMP.IcmpSettings))]
    [KnownType(typeof(WMI.WmiSettings))]
    [KnownType(typeof(Agent.AgentSettings))]
    public abstract class SettingsBase : ICloneable
    {
        public abstract object Clone();
    }

    /// <summary>
    /// Settings of one poller.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Pollers")]
    public class PollerSettingsBase
    {
    }

    /// <summary>
    /// Settings of one inventory.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Pollers")]
    public class InventorySettingsBase
    {
    }

    /// <summary>
    /// Names a poller and the result type it returns; the executor and the result handlers key on
    /// these strings.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Pollers")]
    public partial class PollerDescription
    {
        [DataMember]
        public string PollerType { get; set; }

        [DataMember]
        public string ResultType { get; set; }

        public override string ToString()
        {
            return string.Format("{0} ({1})", PollerType, ResultType);
        }
    }
}
