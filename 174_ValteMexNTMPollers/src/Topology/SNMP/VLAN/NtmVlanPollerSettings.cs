using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Pollers.Framework;


namespace ValteMex.NTM.Pollers.Topology.SNMP.VLAN
{
    /// <summary>
    /// Serialized by data contract, so renaming the members or the contract name breaks settings
    /// that are already stored.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.vendor.example/NTM/DataContract/2012/03", Name = "NtmVlanPollerSettings")]
    public class NtmVlanPollerSettings : PollerSettingsBase
    {
        /// <summary>
        /// Set true if Inventory Poll should be run
        /// </summary>
        [DataMember]
        public bool InventoryPoll { get; set; }
        
        /// <summary>
        /// Set true if it should collect ALL VLANs
        /// </summary>
        [DataMember]
        public bool CollectAll { get; set; }

        public NtmVlanPollerSettings()
        {
            // By default a full VLAN poll runs rather than an inventory poll, and all VLANs are
            // collected.
            InventoryPoll = false;
            CollectAll = true;
        }
    }
}
