/*
 * Data-contract record that links a node's interface, by index and by ID, to an optional
 * flow-export direction. Its members are public fields rather than properties, serialized in the
 * order given.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ValteMex.Netflow.Contracts.InterfaceSources
{
    [Serializable]
    [DataContract(Name = "FlowExporterConfiguration", Namespace = "http://schemas.valtemex.com/2008/NTA")]
    public class FlowExporterConfiguration
    {
        [DataMember(Order = 1)]
        public int NodeId;
        [DataMember(Order = 2)]
        public int InterfaceIndex;
        [DataMember(Order = 3)]
        public int InterfaceId;
        /// <summary>
        /// Null leaves the direction unspecified.
        /// </summary>
        [DataMember(Order = 4)]
        public FlowExporterDirection? Direction;
    }
}
