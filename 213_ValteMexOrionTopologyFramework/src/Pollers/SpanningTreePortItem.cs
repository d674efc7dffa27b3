using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Pollers.Topology.Results
{
    /// <summary>
    /// The spanning tree state of one bridge port.
    /// </summary>
    [Serializable]
    [DataContract(Name = "SpanningTreePortItem", Namespace = "http://schemas.valtemex.com/2008/Core/Topology")]
    public class SpanningTreePortItem
    {
        [DataMember(Name = "BridgeID")]
        public string BridgeId { get; set; }

        [DataMember(Name = "Port")]
        public int Port { get; set; }

        [DataMember(Name = "PortState")]
        public int PortState { get; set; }

        [DataMember(Name = "PortEnable")]
        public bool PortEnable { get; set; }

        [DataMember(Name = "PortDesignatedRoot")]
        public string PortDesignatedRoot { get; set; }

        [DataMember(Name = "PortDesignatedBridge")]
        public string PortDesignatedBridge { get; set; }

        [DataMember(Name = "PortDesignatedPort")]
        public string PortDesignatedPort { get; set; }
    }
}
