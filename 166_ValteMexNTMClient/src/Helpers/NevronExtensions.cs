/*
 * Extension methods that read the objects attached to diagram shapes through their Tag. A node
 * rectangle carries a NodeShapeTag holding its label, label connector, map end point and that end
 * point's connector, and each getter returns null only when no Tag is set. A label text shape
 * instead carries an object array whose slot 1 holds the node rectangle and slot 2 the label
 * connector.
 */
using Nevron.Diagram;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Client.UserControls.MapEndPoint;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.Helpers
{
    public static class NevronExtensions
    {
        public static NTextShape LabelShape(this NRectangleShape shape)
        {
            if (shape.Tag == null)
                return null;
            return (shape.Tag as NodeShapeTag).LabelShape;
        }
        public static NodeData NodeData(this NRectangleShape shape)
        {
            if (shape.Tag == null)
                return null;
            return (shape.Tag as NodeShapeTag).NodeData;
        }
        public static NLineShape LabelConnector(this NRectangleShape shape)
        {
            if (shape.Tag == null)
                return null;
            return (shape.Tag as NodeShapeTag).LabelConnector;
        }
        public static MapEndPoint MapEndPoint(this NRectangleShape shape)
        {
            if (shape.Tag == null)
                return null;
            return (shape.Tag as NodeShapeTag).MapEndPoint;
        }
        public static NLineShape MapEndPointConnector(this NRectangleShape shape)
        {
            if (shape.Tag == null)
                return null;
            return (shape.Tag as NodeShapeTag).MapEndPointConnector;
        }

        /// <summary>
        /// Casts the Tag straight to object[], so it must be an array of at least three items.
        /// </summary>
        public static NLineShape LabelConnector(this NTextShape shape)
        {
            return ((object[])shape.Tag)[2] as NLineShape;
        }

        public static NRectangleShape NodeShape(this NTextShape shape)
        {
            return ((object[])shape.Tag)[1] as NRectangleShape;
        }
    }
}
