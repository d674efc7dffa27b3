/*
 * Holds one node's discovered VLANs and its port-to-VLAN mappings as a single discovery tree item
 * under that node. The default constructor starts both lists empty. The copy constructor clones
 * every item, so the lists of a copy can change without touching the source. Unlike the Layer 2
 * and Layer 3 items, it starts hidden from the resource list until ShowVlanLine is called on that
 * instance.
 */
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Topology.Strings;
using System;
using CoreInterfaces = ValteMex.Orion.Core.Models.Interfaces;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Topology.Common.Models.Discovery
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.networkmonitor.example/2008/Topology", Name = "DVLAN")]
    public class DiscoveredVLANs : DiscoveredObjectBase, CoreInterfaces.IDiscoveredObjectWithIcon, CoreInterfaces.IDiscoveredObjectTreeOrder, CoreInterfaces.IDiscoveredObjectWithTechnology
    {
        /// <summary>
        /// Not part of the data contract, and the copy constructor resets it. A copied or
        /// data-contract-deserialized object therefore reports false until ShowVlanLine runs on it.
        /// </summary>
        private bool _isListedAsResource;

        [DataMember(Name = "PID")]
        public int ParentNodeId { get; set; }

        [DataMember(Name = "V")]
        public List<VLANItem> VlanItems { get; set; }

        [DataMember(Name = "P")]
        public List<PortMapItem> PortMapItems { get; set; }

        /// <summary>
        /// The base class default constructor runs implicitly here.
        /// </summary>
        public DiscoveredVLANs()
        {
            VlanItems = new List<VLANItem>();
            PortMapItems = new List<PortMapItem>();
            _isListedAsResource = false;
        }

        public DiscoveredVLANs(DiscoveredVLANs v)
            : base(v)
        {
            ParentNodeId = v.ParentNodeId;
            // Each item is cloned, so the new lists hold new VLANItem and PortMapItem objects.
            VlanItems = v.VlanItems.Select(i => (VLANItem)i.Clone()).ToList();
            PortMapItems = v.PortMapItems.Select(i => (PortMapItem)i.Clone()).ToList();
            _isListedAsResource = false;
        }

        public override bool IsRootObject
        {
            get { return false; }
        }

        public override bool IsListedAsResource
        {
            get { return _isListedAsResource; }
        }
        
        /// <summary>
        /// True only for a DiscoveredNode whose NodeID equals ParentNodeId; other parents give
        /// false.
        /// </summary>
        public override bool IsChildOf(IDiscoveredObject parent)
        {
            return parent is DiscoveredNode && ((DiscoveredNode)parent).NodeID == ParentNodeId;
        }

        public override string DisplayName
        {
            get { return Resources.LIBCODE_YK0_5; }
        }

        public string Icon
        {
            get { return "/Orion/images/TopologyItems/icon_vlan.png"; }
        }

        public int DisplayOrder
        {
            get { return 100; }
        }

        /// <summary>
        /// One-way switch; no member sets the flag back to false.
        /// </summary>
        public void ShowVlanLine()
        {
            _isListedAsResource = true;
        }

        public string TechnologyPollingID
        {
            get { return "Core.Topology.Vlan"; }
        }
    }
}
