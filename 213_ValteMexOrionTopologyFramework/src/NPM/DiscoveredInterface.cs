using System.Collections.Generic;

namespace ValteMex.NPM.Common.Models.Discovery
{
    /// <summary>
    /// An interface found on a node by discovery.
    /// </summary>
    public class DiscoveredInterface
    {
        public int DiscoveredNodeID { get; set; }

        public int DiscoveredInterfaceID { get; set; }

        public int InterfaceIndex { get; set; }

        public string InterfaceName { get; set; }

        public int InterfaceType { get; set; }

        public int InterfaceSubType { get; set; }

        public string InterfaceTypeName { get; set; }

        public string InterfaceTypeDescription { get; set; }

        public int OperStatus { get; set; }

        public int AdminStatus { get; set; }

        public string PhysicalAddress { get; set; }

        public string IfName { get; set; }

        public string InterfaceAlias { get; set; }

        public bool IsSelected { get; set; }

        public bool CollectAvailability { get; set; }

        public List<string> Pollers { get; set; }
    }
}
