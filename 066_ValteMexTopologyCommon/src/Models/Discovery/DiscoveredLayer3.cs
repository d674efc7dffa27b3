/*
 * Discovery tree item standing for the Layer 3 and IP routing topology pollers of one node, listed
 * as a resource under that node. Its only link to the node is ParentNodeId, checked against a
 * DiscoveredNode's NodeID in IsChildOf. The copy constructor copies that id on top of the base
 * copy. TopologyDiscoveryPluginResult creates one per node when it finds a matching poller and
 * keys it by this id.
 */
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Topology.Strings;
using System;
using CoreInterfaces = ValteMex.Orion.Core.Models.Interfaces;
using System.Runtime.Serialization;

namespace ValteMex.Topology.Common.Models.Discovery
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.networkmonitor.example/2008/Topology", Name = "L3")]
    public class DiscoveredLayer3 : DiscoveredObjectBase, CoreInterfaces.IDiscoveredObjectWithIcon, CoreInterfaces.IDiscoveredObjectTreeOrder, CoreInterfaces.IDiscoveredObjectWithTechnology
    {
        public DiscoveredLayer3()
            : base()
        {
            ParentNodeId = 0;
        }

        public DiscoveredLayer3(DiscoveredLayer3 obj)
            : base(obj)
        {
            this.ParentNodeId = obj.ParentNodeId;
        }

        /// <summary>
        /// Shares the "PID" data member name with the Layer 2 and VLAN items; 0 until assigned.
        /// </summary>
        [DataMember(Name = "PID")]
        public int ParentNodeId { get; set; }

        public override bool IsRootObject
        {
            get { return false; }
        }

        public override bool IsListedAsResource
        {
            get { return true; }
        }

        public override bool IsChildOf(IDiscoveredObject parent)
        {
            // True only for a DiscoveredNode whose NodeID equals ParentNodeId.
            return parent is DiscoveredNode && ((DiscoveredNode)parent).NodeID == ParentNodeId;
        }

        public override string DisplayName
        {
            get { return Resources.LIBCODE_YK0_2; }
        }

        public string Icon
        {
            // Fixed image path, distinct from the Layer 2 item's icon.
            get { return "/Orion/images/TopologyItems/icon_indirect.png"; }
        }

        public int DisplayOrder
        {
            get { return 100; }
        }

        public string TechnologyPollingID
        {
            get { return "Core.Topology.L3"; }
        }
    }
}
