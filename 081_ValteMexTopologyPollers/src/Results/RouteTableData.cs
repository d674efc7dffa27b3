using System;
using System.Runtime.Serialization;

namespace ValteMex.Topology.Pollers.Results
{
    /// <summary> One row of a router's route table: destination, mask, next hop, interface and route type. </summary>
    [DataContract(Name = "RouteTableData", Namespace = "http://schemas.vendor.example/2008/Topology")]
    [Serializable]
    public class RouteTableData
    {
        [DataMember]
        public string IpRouteDest { get; set; }

        [DataMember]
        public int IpRouteIfIndex { get; set; }

        [DataMember]
        public string IpRouteNextHop { get; set; }

        [DataMember]
        public int IpRouteType { get; set; }

        [DataMember]
        public string IpRouteMask { get; set; }
    }
}
