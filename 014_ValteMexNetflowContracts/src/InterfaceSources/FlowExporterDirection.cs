/*
 * Flow exporter traffic directions, serialized as a data contract.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Netflow.Contracts.InterfaceSources
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/NTA", Name = "FlowExporterDirection")]
    public enum FlowExporterDirection
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Ingress = 1,
        [EnumMember]
        Egress = 2,
        /// <summary>
        /// The value 3 equals Ingress | Egress, though the enum has no Flags attribute.
        /// </summary>
        [EnumMember]
        Both = 3
    }
}
