/*
 * Links a diagram node shape to its node data, its text label and the line joining label and node,
 * plus an optional map end point with its own connector. Clone shares these references instead of
 * copying the shapes.
 */
using System;
using Nevron.Diagram;
using ValteMex.NTM.Client.UserControls.MapEndPoint;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.NevronForm
{
    public class NodeShapeTag : ICloneable
    {
        public NTextShape LabelShape { get; set; }

        public NodeData NodeData { get; set; }

        public NLineShape LabelConnector { get; set; } 

        public bool HasToRevertIcon { get; set; }

        public MapEndPoint MapEndPoint { get; set; }
        public NLineShape MapEndPointConnector { get; set; }
        public NodeShapeTag(NodeData nodeData, NTextShape labelShape, NLineShape labelConnector, bool hasToRevertIcon = false)       
        {
            LabelShape = labelShape;
            NodeData = nodeData;
            LabelConnector = labelConnector;
            HasToRevertIcon = hasToRevertIcon;
        }
        public object Clone()
        {
            // Only the constructor arguments are passed on, so MapEndPoint and
            // MapEndPointConnector are null in the copy.
            return new NodeShapeTag(NodeData,LabelShape,LabelConnector,HasToRevertIcon);
        }
    }
}
