/*
 * The base for the map objects here, giving each a serialized Id and Hidden flag.
 */
using System.Runtime.Serialization;

namespace ValteMex.NTM.MapModel.DataAbstractionLayer
{
    [DataContract]
    public class MapBaseObject
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public bool Hidden { get; set; }
    }
}
