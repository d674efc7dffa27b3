/*
 * Pairs the lite interface array with a LiteDiscoveryResultCode for the whole run. Both are
 * serialized as data members under their property names.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Interfaces.Common.Models.Discovery
{
    [DataContract(Name = "LiteDiscoveryResult", Namespace = "http://schemas.example/2008/Interfaces")]
    [Serializable]
    public class LiteDiscoveryResult
    {
        [DataMember]
        public DiscoveredLiteInterface[] DiscoveredInterfaces { get; set; }

        [DataMember]
        public LiteDiscoveryResultCode Result { get; set; }
    }
}
