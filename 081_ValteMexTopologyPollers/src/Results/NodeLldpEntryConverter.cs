/*
 * Defines two serializable LLDP data shapes. One is a remote management address tied to an
 * interface index. The other is a neighbor entry describing the remote system, port and address
 * seen on a local port. Each has a ToString that lists every field as name and value pairs.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Topology.Pollers.Results
{
    [Serializable]
    [DataContract(Name = "LldpRemoteManAddrEntry", Namespace = "http://schemas.vendor.example/2008/Topology")]
    public class LldpRemoteManAddrEntry
    {
        [DataMember]
        public int IfIndex { get; set; }

        [DataMember]
        public string IpAddress { get; set; }

        public override string ToString() =>
            $"IfIndex: {IfIndex}, IpAddress: {IpAddress}";
    }

    [Serializable]
    [DataContract(Name = "LldpTopologyItem", Namespace = "http://schemas.vendor.example/2008/Topology")]
    public class LldpTopologyItem
    {
        /// <summary>
        /// These members have no Name override, so the property names themselves are the wire
        /// names, and renaming one changes the contract.
        /// </summary>
        [DataMember]
        public int LocalPortNumber { get; set; }

        [DataMember]
        public int Index { get; set; }

        [DataMember]
        public string RemotePortId { get; set; }

        [DataMember]
        public string RemotePortDescription { get; set; }

        [DataMember]
        public string RemoteSystemName { get; set; }

        [DataMember]
        public string RemoteIpAddress { get; set; }

        [DataMember]
        public int RemoteIfIndex { get; set; }

        public override string ToString() =>
            $"LocalPortNumber: {LocalPortNumber}, Index: {Index}, RemotePortId: {RemotePortId}, RemotePortDescription: {RemotePortDescription}, RemoteSystemName: {RemoteSystemName}, RemoteIpAddress: {RemoteIpAddress}, RemoteIfIndex: {RemoteIfIndex}";
    }
}
