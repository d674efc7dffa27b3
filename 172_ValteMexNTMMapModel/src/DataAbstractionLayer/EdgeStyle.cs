/*
 * Edge appearance data: a Type string plus extra bend points. The constructor creates the
 * bend-point list empty.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;

namespace ValteMex.NTM.MapModel.DataAbstractionLayer
{
    [DataContract]
    public class EdgeStyle
    {
        public EdgeStyle()
        {
            ExtraPoints = new List<PointF>();
        }

        [DataMember]
        public List<PointF> ExtraPoints { get; set; }

        [DataMember]
        public string Type { get; set; }
    }
}
