namespace ValteMex.NTM.Data.Models
{
    /// <summary>
    /// One row of a router's route table.
    /// </summary>
    public class RouteTableData
    {
        public string IpRouteDest { get; set; }

        public int IpRouteIfIndex { get; set; }

        public string IpRouteNextHop { get; set; }

        public int IpRouteType { get; set; }

        public string IpRouteMask { get; set; }
    }
}
