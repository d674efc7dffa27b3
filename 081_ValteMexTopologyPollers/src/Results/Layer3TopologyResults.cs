/*
 * Defines the layer 3 address entry seen on a node interface. It also defines the result that
 * pairs a node's layer 3 entries with its router poll output. Both types are serialized under the
 * shared topology data-contract namespace.
 */
using ValteMex.Orion.Pollers.Framework;
using System;
using System.Runtime.Serialization;

namespace ValteMex.Topology.Pollers.Results
{
    [Serializable]
    [DataContract(Name = "Layer3TopologyItem", Namespace = "http://schemas.vendor.example/2008/Topology")]
    public class Layer3TopologyItem
    {
        [DataMember]
        public int IfIndex { get; set; }

        /// <summary>
        /// The wire names MAC and IP differ from the property names. Renaming the properties keeps
        /// the contract, but changing these Name values breaks reading existing data.
        /// </summary>
        [DataMember(Name = "MAC")]
        public string MacAddress { get; set; }

        [DataMember(Name = "IP")]
        public string IpAddress { get; set; }

        [DataMember]
        public int Type { get; set; }

        public override string ToString()
        {
            return string.Format("MAC: {0}, IP: {1}, Port: {2}, Type: {3}", MacAddress, IpAddress, IfIndex, Type);
        }
    }

    [Serializable]
    [DataContract(Name = "Layer3TopologyResults", Namespace = "http://schemas.vendor.example/2008/Topology")]
    public class Layer3TopologyResults : PollerResultBase
    {
        [DataMember]
        public NodeLayer3Result Layer3Result { get; set; }

        [DataMember]
        public RouterPollerResult Layer3RouteResult { get; set; }

        public Layer3TopologyItem[] Layer3Entries => Layer3Result?.Items;
    }
}
