/*
 * Holds a node's map location as a data-contract member; Clone returns a new style with the same
 * location.
 */
using System.Runtime.Serialization;
using System.Drawing;

namespace ValteMex.NTM.MapModel.DataAbstractionLayer
{
    [DataContract]
    public class NodeStyle
    {
        [DataMember]
        public PointF Location { get; set; }

        public NodeStyle Clone()
        {
            return new NodeStyle()
            {
                Location = Location
            };
        }
    }
}
