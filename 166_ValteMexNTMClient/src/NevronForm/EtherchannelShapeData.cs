/*
 * Holds the drawing state of one etherchannel: its ellipse shape, the path shapes of its links, a
 * rotation, label widths and offset, the channel entry and its two end nodes. Each new instance
 * gets a fresh Guid. Clone carries that Guid over, so a copy keeps the identity of the instance it
 * came from.
 */
using System;
using System.Collections.Generic;
using Nevron.Diagram;
using ValteMex.NTM.Data.Models.Topology.Etherchannel;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.NevronForm
{
    public class EtherchannelShapeData : ICloneable
    {
        public Guid UniqueId { get; set; }
        public NEllipseShape Shape { get; set; }
        public List<NPathShape> Links { get; set; }
        public float Rotation { get; set; }
        public EtherchannelEntry Channel { get; set; }
        public NodeData TargetNode { get; set; }
        public int TargetLabelWidth { get; set; }
        public NodeData SourceNode { get; set; }
        public int SourceLabelWidth { get; set; }

        public float LabelYOffset { get; set; }

        public EtherchannelShapeData()
        {
            // Clone's object initializer runs after this constructor, so the fresh Guid made here
            // is replaced by the source's UniqueId.
            UniqueId = Guid.NewGuid();
        }

        public object Clone()
        {
            // The copy gets its own Links list holding the same shapes, so adding or removing
            // links on it leaves the original list unchanged. Links must not be null, since the
            // List constructor rejects null. LabelYOffset is not assigned here, so the copy's
            // offset is 0.
            return new EtherchannelShapeData
            {
                Shape = Shape,
                Links = new List<NPathShape>(Links),
                Rotation = Rotation,
                Channel = Channel,
                TargetNode = TargetNode,
                TargetLabelWidth = TargetLabelWidth,
                SourceLabelWidth = SourceLabelWidth,
                SourceNode = SourceNode,
                UniqueId = UniqueId
            };
        }
    }
}
