/*
 * Records the VLAN port type found for one interface, keyed by discovered node ID and interface
 * index. It isn't listed as a resource, has an empty display name, and belongs to a node through
 * IsChildOf. Before deserialization its fields are reset to the same defaults as the parameterless
 * constructor, because the serializer runs no constructor.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Interfaces.Common.Models.Discovery
{
    [DataContract(Name = "DiscoveredInterfacePortType", Namespace = "http://schemas.example/2008/Interfaces")]
    [Serializable]
    public class DiscoveredInterfacePortType : DiscoveredObjectBase, IDiscoveredInterfacePortType
    {
        [DataMember(Name = "DiscoveredNodeId")]
        public int DiscoveredNodeId { get; set; }

        [DataMember(Name = "InterfaceIndex")]
        public int InterfaceIndex { get; set; }

        /// <summary>
        /// Stored independently of PortType; nothing in this class converts between the two.
        /// </summary>
        [DataMember(Name = "PortTypeOriginal")]
        public int PortTypeOriginal { get; set; }

        [DataMember(Name = "PortType")]
        public VlanPortType PortType { get; set; }

        public override bool IsRootObject
        {
            get { return false; }
        }

        public override bool IsListedAsResource
        {
            get { return false; }
        }

        public override string DisplayName
        {
            get { return string.Empty; }
        }

        public DiscoveredInterfacePortType()
        {
            DiscoveredNodeId = 0;
            InterfaceIndex = 0;
            PortTypeOriginal = 0;
            PortType = VlanPortType.Unknown;
        }

        /// <summary>
        /// MergeResults uses this copy and then remaps the node ID. A null original throws
        /// ArgumentNullException.
        /// </summary>
        public DiscoveredInterfacePortType(DiscoveredInterfacePortType original)
        {
            if (original == null)
            {
                throw new ArgumentNullException("original");
            }

            DiscoveredNodeId = original.DiscoveredNodeId;
            InterfaceIndex = original.InterfaceIndex;
            PortTypeOriginal = original.PortTypeOriginal;
            PortType = original.PortType;
        }

        /// <summary>
        /// Only the node ID is compared; InterfaceIndex plays no part in choosing the parent.
        /// </summary>
        public override bool IsChildOf(IDiscoveredObject parent)
        {
            var n = parent as DiscoveredNode;
            return n != null && n.NodeID == DiscoveredNodeId;
        }

        /// <summary>
        /// Members absent from the incoming data keep these defaults, e.g. PortType stays Unknown.
        /// </summary>
        [OnDeserializing]
        public void OnDeserializing(StreamingContext streamingContext)
        {
            this.InitFields();
        }

        #region Private methods

        private void InitFields()
        {
            this.DiscoveredNodeId = 0;
            this.InterfaceIndex = 0;
            this.PortTypeOriginal = 0;
            this.PortType = VlanPortType.Unknown;
        }

        #endregion
    }
}
