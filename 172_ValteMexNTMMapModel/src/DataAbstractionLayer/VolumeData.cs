/*
 * A map object for a volume; its DiscoveredVolume link is left out of data-contract serialization.
 */
using ValteMex.NTM.Data;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.DiscoveredObjects;

namespace ValteMex.NTM.MapModel.DataAbstractionLayer
{
    [DataContract]
    public class VolumeData : MapBaseObject
    {
        [IgnoreDataMember]
        public DiscoveredVolume DiscoveredVolume { get; set; }
    }
}
