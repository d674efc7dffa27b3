/*
 * Min and Max are data members, but DataType is not, so it is lost when the object is serialized;
 * with no Namespace given, the serializer's default namespace applies.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Thresholds
{
    [DataContract(Name = "ThresholdMinMaxValue")]
    public class ThresholdMinMaxValue
    {
        [DataMember]
        public double Min { get; set; }

        [DataMember]
        public double Max { get; set; }

        public Type DataType { get; set; }
    }
}
