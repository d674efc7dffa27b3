/*
 * The serializable position and size of one endpoint shape, identified by EndPointDataId. Every
 * value is passed to the constructor, and Clone builds a new instance from the same three values.
 * PointF and SizeF are value types, so the clone shares nothing mutable with the original.
 */
using System.Drawing;
using System.Runtime.Serialization;

namespace ValteMex.NTM.MapModel.DataAbstractionLayer
{
    [DataContract]
    public class EndPointData
    {
        [DataMember(Name = "EndPointDataId")]
        public int EndPointDataId { get; set; }

        [DataMember(Name = "Location")]
        public PointF Location { get; set; }

        [DataMember(Name = "Size")]
        public SizeF Size { get; set; }

        public EndPointData(int endPointDataId, PointF location, SizeF size)
        {
            EndPointDataId = endPointDataId;
            Location = location;
            Size = size;
        }

        public EndPointData Clone()
        {
            return new EndPointData(EndPointDataId, Location, Size);
        }
    }
}
