/*
 * Describes an edge between two map nodes and the list that stores edges. EdgeData serializes node
 * ids, interface and port ids, subnet, connection type and style, but not its references to the
 * node objects. EdgeDataList hides List's add and remove methods for two reasons. Each edge that
 * passes through them changes the AttachedConnections count of the nodes it references. An
 * endpoint-type edge that DataEquals one already present is not added again.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Discovery;
using System.Linq;
using ValteMex.NTM.Data.Models.Discovery;

namespace ValteMex.NTM.MapModel.DataAbstractionLayer
{
    [DataContract]
    public class EdgeData : MapBaseObject
    {
        private int? _portId;
        private int? _sourceInterfaceId;
        private int? _targetInterfaceId;

        public EdgeData()
        {
            Style = new EdgeStyle();
        }

        /// <summary>
        /// The node references are not serialized, and this class does nothing to keep them matched
        /// to SourceNodeId and TargetNodeId.
        /// </summary>
        [IgnoreDataMember]
        public NodeData TargetNode { get; set; }

        [IgnoreDataMember]
        public NodeData SourceNode { get; set; }

        [DataMember]
        public int SourceNodeId { get; set; }

        [DataMember]
        public int TargetNodeId { get; set; }

        [DataMember]
        public int? SourceInterfaceId
        {
            // Returns 0 instead of null when unset, so readers, including the serializer, never
            // get null. TargetInterfaceId and PortId behave the same way.
            get { return _sourceInterfaceId.GetValueOrDefault(); }
            set { _sourceInterfaceId = value; }
        }

        [DataMember]
        public int? TargetInterfaceId
        {
            get { return _targetInterfaceId.GetValueOrDefault(); }
            set { _targetInterfaceId = value; }
        }

        [DataMember]
        public int? PortId
        {
            get { return _portId.GetValueOrDefault(); }
            set { _portId = value; }
        }

        [DataMember]
        public Subnet BaseSubnet { get; set; }

        [DataMember]
        public int ConnectionType { get; set; }

        [DataMember]
        public EdgeStyle Style { get; set; }

        /// <summary>
        /// Compares only the connection type, port, node ids and interface ids; Id, Hidden,
        /// BaseSubnet and Style are ignored. Because the getters turn null into 0, an edge with
        /// PortId null equals one with PortId 0. Equals is not overridden, so List.Remove and
        /// Contains still compare references.
        /// </summary>
        public bool DataEquals(object obj)
        {
            var edgeData = obj as EdgeData;
            if (edgeData == null)
            {
                return false;
            }

            return ConnectionType == edgeData.ConnectionType
                && PortId == edgeData.PortId
                && SourceNodeId == edgeData.SourceNodeId
                && TargetNodeId == edgeData.TargetNodeId
                && SourceInterfaceId == edgeData.SourceInterfaceId
                && TargetInterfaceId == edgeData.TargetInterfaceId;
        }

        public override string ToString()
        {
            return string.Format("Id: {3}; Source: {0}; Target: {1}; Type: {2}", SourceNodeId, TargetNodeId, ConnectionType, Id);
        }
    }

    public class EdgeDataList : List<EdgeData>
    {
        public new void Add(EdgeData edgeData)
        {
            // Only endpoint-type edges are checked for duplicates, with a linear scan of the list.
            // Edges of any other type are added even when an equal edge is already there.
            if (edgeData.ConnectionType == (int)LinkType.Endpoint && this.Any(i => i.DataEquals(edgeData)))
            {
                return;
            }

            base.Add(edgeData);
            IncreaseAttachedConnections(edgeData);
        }

        public new void AddRange(IEnumerable<EdgeData> edges)
        {
            foreach (var edgeData in edges)
            {
                // this.Any also sees edges added earlier in the same call, so two equal endpoint
                // edges in one batch produce only one entry.
                if (edgeData.ConnectionType == (int)LinkType.Endpoint && this.Any(i => i.DataEquals(edgeData)))
                {
                    continue;
                }

                base.Add(edgeData);
                IncreaseAttachedConnections(edgeData);
            }
        }

        /// <summary>
        /// Adds one for each non-null end. A loop edge whose SourceNode and TargetNode are the same
        /// object raises that node's count by 2. Only references present when the edge is added are
        /// counted; assigning SourceNode later changes nothing.
        /// </summary>
        private static void IncreaseAttachedConnections(EdgeData edgeData)
        {
            if (edgeData.SourceNode != null)
            {
                edgeData.SourceNode.AttachedConnections++;
            }

            if (edgeData.TargetNode != null)
            {
                edgeData.TargetNode.AttachedConnections++;
            }
        }

        /// <summary>
        /// Uses the references present at removal. The counts balance only if SourceNode and
        /// TargetNode are unchanged between add and remove.
        /// </summary>
        private static void DecreaseAttachedConnections(EdgeData edgeData)
        {
            if (edgeData.SourceNode != null)
            {
                edgeData.SourceNode.AttachedConnections--;
            }

            if (edgeData.TargetNode != null)
            {
                edgeData.TargetNode.AttachedConnections--;
            }
        }

        public new int RemoveAll(Predicate<EdgeData> match)
        {
            // Matches are gathered first, and then each one is decremented and removed. The return
            // value is the number of matches.
            var allFindingEdges = FindAll(match);

            var count = allFindingEdges.Count;
            foreach (var edgeData in allFindingEdges)
            {
                DecreaseAttachedConnections(edgeData);
                base.Remove(edgeData);
            }

            return count;
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the List.
        /// </summary>
        /// <param name="edgeData">The object to remove from the List.</param>
        public new void Remove(EdgeData edgeData)
        { 
            DecreaseAttachedConnections(edgeData);
            base.Remove(edgeData);
        }
    }
}
