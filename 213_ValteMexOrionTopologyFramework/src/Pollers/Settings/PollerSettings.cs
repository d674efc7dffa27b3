using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.Orion.Core.Pollers
{
    /// <summary>
    /// Settings of an SNMP inventory.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Core/Topology")]
    public class SnmpInventorySettings : InventorySettingsBase
    {
    }
}

namespace ValteMex.Orion.Core.Pollers.Topology.Settings
{
    /// <summary>
    /// Inventory of the port pollers: the node's VLANs, and whether the agent answers per VLAN
    /// (community or context indexing).
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Core/Topology")]
    public class VlanIDsInventorySettings : SnmpInventorySettings
    {
        public enum IndexingSupportOptions
        {
            Unknown,
            Supported,
            NotSupported
        }

        public VlanIDsInventorySettings()
        {
            VlanIDs = new int[0];
        }

        [DataMember]
        public int[] VlanIDs { get; set; }

        [DataMember]
        public IndexingSupportOptions SupportsIndexing { get; set; }
    }

    /// <summary>
    /// Settings of a port poller: the VLANs to read the port map in.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Core/Topology")]
    public class VlanIDsPollerSettings : PollerSettingsBase
    {
        public VlanIDsPollerSettings()
        {
            VlanIDs = new int[0];
        }

        [DataMember]
        public int[] VlanIDs { get; set; }
    }

    /// <summary>
    /// Settings of a VLAN poller: an inventory poll reads names only; without CollectAll only the
    /// first VLAN is kept.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Core/Topology")]
    public class VlanPollerSettings : PollerSettingsBase
    {
        public VlanPollerSettings()
        {
            InventoryPoll = false;
            CollectAll = true;
        }

        [DataMember]
        public bool InventoryPoll { get; set; }

        [DataMember]
        public bool CollectAll { get; set; }
    }
}
