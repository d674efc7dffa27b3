/*
 * Carries one map point for data contract serialization: entity, id, latitude, longitude and
 * street address.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Core", Name = "WorldMapPointData")]
    public class WorldMapPointData
    {
		[DataMember]
		public string Entity { get; set; }

        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public double Latitude { get; set; }

        [DataMember]
        public double Longitude { get; set; }

        [DataMember]
        public string StreetAddress { get; set; }
    }
}
