/*
 * Carries the data attached to one diagram edge shape: an id, the edges it stands for, its two
 * ports and an optional etherchannel. Clone builds a new tag that shares these same references.
 */
using System;
using Nevron.Diagram;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.NevronForm
{
    [Serializable]
    public class EdgeShapeTag : ICloneable
    {
        public int Id { get; set; }
        /// <summary>
        /// True only when both ports are set; if either port is null, the edge is not treated as
        /// part of a channel.
        /// </summary>
        public bool IsInChannel { get { return BeginPort != null && EndPort != null; } }

        public EdgeData[] Edges { get; set; }

        public NPort BeginPort { get; set; }
        public NPort EndPort { get; set; }

        public EtherchannelShapeData Etherchannel { get; set; }

        public object Clone()
        {
            return new EdgeShapeTag(Id)
            {
                Edges = Edges,
                Etherchannel = Etherchannel,
                BeginPort = BeginPort,
                EndPort = EndPort
            };
        }

        public EdgeShapeTag(int id)
        {
            Id = id;
        }

        public override string ToString()
        {
            // Expects Edges to hold at least one element, because only the first edge's source and
            // target node ids are printed.
            return string.Format("Id: {0}; {1}_{2}", Id, Edges[0].SourceNodeId, Edges[0].TargetNodeId);
        }
    }
}
