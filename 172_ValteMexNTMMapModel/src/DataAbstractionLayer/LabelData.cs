/*
 * Serialized placement of a label: offset, text alignment and nearest-edge-center setting. Clone
 * copies the three values into a new instance. Offset is a PointF value, so changing the copy's
 * offset leaves the original unchanged.
 */
using System.Drawing;
using System.Runtime.Serialization;

namespace ValteMex.NTM.MapModel.DataAbstractionLayer
{
    [DataContract]
    public class LabelData
    {
        [DataMember]
        public PointF Offset { get; set; }
        
        [DataMember]
        public LabelTextAlignment TextAlignment { get; set; }

        [DataMember]
        public LabelNearestCenterOfEdge NearestCenterOfEdge { get; set; }

        public LabelData Clone()
        {
            return new LabelData
            {
                Offset = Offset,
                TextAlignment = TextAlignment,
                NearestCenterOfEdge = NearestCenterOfEdge
            };
        }
    }
}
