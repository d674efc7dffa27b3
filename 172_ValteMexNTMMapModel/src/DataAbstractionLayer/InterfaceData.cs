/*
 * A map object that adds an unserialized link to a stored discovered interface to the inherited Id
 * and Hidden.
 */
using System.Runtime.Serialization;
using ValteMex.NTM.Data.Models.Discovery;

namespace ValteMex.NTM.MapModel.DataAbstractionLayer
{
    [DataContract]
    public class InterfaceData : MapBaseObject
    {
        [IgnoreDataMember]
        public StoredDiscoveredInterface DiscoveredInterface { get; set; }
    }
}
