/*
 * Holds the fixed string names that each data loader returns from LoaderName, so a loader is
 * identified by a shared constant rather than a literal.
 */
namespace ValteMex.NTM.Topology.Calculation.Data.DataLoaders
{
    /// <summary>
    /// The fourteen names are static readonly strings, not const, so callers read them at run time
    /// instead of having the values copied in at compile time.
    /// </summary>
    public static class KnownDataLoaders
    {
        public static readonly string ArpDataLoader = "ArpDataLoader";

        public static readonly string BridgeDataLoader = "BridgeDataLoader";

        public static readonly string CdpDataLoader = "CdpDataLoader";

        public static readonly string InterfacesLoader = "InterfacesLoader";

        public static readonly string IpAddressesDataLoader = "IpAddressesDataLoader";

        public static readonly string LldpDataLoader = "LldpDataLoader";

        public static readonly string MacDataLoader = "MacDataLoader";

        public static readonly string Mib2DataLoader = "Mib2DataLoader";

        public static readonly string NodesDataLoader = "NodesDataLoader";

        public static readonly string PortMapDataLoader = "PortMapDataLoader";

        public static readonly string RouteDataLoader = "RouteDataLoader";

        public static readonly string StpDataLoader = "StpDataLoader";

        /// <summary>
        /// The field name and its value differ: the field is VirtualizationLoader, but the string
        /// is "VirtualizationDataLoader".
        /// </summary>
        public static readonly string VirtualizationLoader = "VirtualizationDataLoader";

        public static readonly string DiscoveryScopeLoader = "DiscoveryScopeLoader";
    }
}
