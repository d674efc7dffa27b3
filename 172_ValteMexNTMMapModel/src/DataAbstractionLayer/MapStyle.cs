/*
 * Serialized view state of a map: its size, center, location, resolution, viewport origin and two
 * view scale factors. The class only stores these values; nothing here checks or derives them, and
 * with no constructor every number starts at zero.
 */
using System.Drawing;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ValteMex.NTM.MapModel.DataAbstractionLayer
{
    [DataContract]
    public class MapStyle
    {
        [DataMember]
        public float Height { get; set; }

        [DataMember]
        public float Weight { get; set; }

        [DataMember]
        public PointF Center { get; set; }

        [DataMember]
        public PointF Location { get; set; }

        [DataMember]
        public float Resolution { get; set; }

        [DataMember]
        public PointF ViewportOrigin { get; set; }

        [DataMember]
        public float NDrawingViewScaleX { get; set; }

        [DataMember]
        public float NDrawingViewScaleY { get; set; }
    }
}
