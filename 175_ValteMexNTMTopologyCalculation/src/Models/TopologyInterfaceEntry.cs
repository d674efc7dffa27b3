/*
 * Plain settable data for one interface, with no defaults or checks: strings start null and
 * numbers zero.
 */
namespace ValteMex.NTM.Topology.Calculation.Models
{
    public class TopologyInterfaceEntry
    {
        public int InterfaceType { get; set; }

        public string PhysicalAddress { get; set; }

        public int InterfaceIndex { get; set; }

        public string InterfaceName { get; set; }

        public string IfName { get; set; }

        public int DiscoveredId { get; set; }
    }
}
