namespace ValteMex.NTM.Topology.Calculation
{
    /// <summary>
    /// Holds string topology phase names.
    /// </summary>
    public static class KnownTopologyPhases
    {
        /// <summary>
        /// Phase name, that is generating Layer2Ports.
        /// </summary>
        public static readonly string L2Phase = @"Layer2";
        /// <summary>
        /// Phase name, that is generating links logically without interface specification.
        /// </summary>
        public static readonly string L2PhaseLinks = @"Layer2Links";
        /// <summary>
        /// Phase name, that is generating Layer3 members.
        /// </summary>
        public static readonly string L3Phase = @"Layer3";
        /// <summary>
        /// Phase name, that is generating Subnets.
        /// </summary>
        public static readonly string L3PhaseSubnets = @"Layer3Subnets";
        /// <summary>
        /// Phase name, that is generating CAM.
        /// </summary>
        public static readonly string L2CamPhase = @"Layer2CAM";


        /// <summary>
        /// Phase name, that is calculating the virtual subgraph.
        /// </summary>
        public static readonly string Virtualization = @"Virtualization";
        /// <summary>
        /// Phase name for the virtual nodes; unlike the other names it has no description of its
        /// own.
        /// </summary>
        public static readonly string VirtualNodes = @"VirtualNodes";
    }

    /// <summary>
    /// Holds string names of existing feature providers.
    /// </summary>
    public static class KnownFeatureProviders
    {
        /// <summary>
        /// Name of the feature provider config key
        /// </summary>
        public static readonly string FeatureProvidersConfigKey = @"FeatureProvider";
        /// <summary>
        /// Name of IpAddressListFeatureProvider.
        /// </summary>
        public static readonly string IpAddressListFeatureProviderByNodeId = @"IpAddressListFeatureProviderByNodeId";

        /// <summary>
        /// Name of SysNameFeatureProvider.
        /// </summary>
        public static readonly string SysNameFeatureProvider = @"SysNameFeatureProvider";

        /// <summary>
        /// Name of IpAddressListFeatureProviderByMac.
        /// </summary>
        public static readonly string IpAddressListFeatureProviderByMac = @"IpAddressListFeatureProviderByMac";

        /// <summary>
        /// Name of IpAddressListFeatureProviderByCdp.
        /// </summary>
        public static readonly string IpAddressListFeatureProviderByCdp = @"IpAddressListFeatureProviderByCdp";

        /// <summary>
        /// Name of CdpDeviceIDFeatureProvider.
        /// </summary>
        public static readonly string CdpDeviceIDFeatureProvider = @"CdpDeviceIDFeatureProvider";

        /// <summary>
        /// Name of PortInterfaceMapFeatureProvider.
        /// </summary>
        public static readonly string PortInterfaceMapFeatureProvider = @"PortInterfaceMapFeatureProvider";

        /// <summary>
        /// Name of InterfaceIndexMapFeatureProvider.
        /// </summary>
        public static readonly string InterfaceIndexMapFeatureProvider = @"InterfaceIndexMapFeatureProvider";

        /// <summary>
        /// Name of CamTableFeatureProvider.
        /// </summary>
        public static readonly string CamTableFeatureProvider = @"CamTableFeatureProvider";

        /// <summary>
        /// Name of RouteTableEntryListFeatureProvider.
        /// </summary>
        public static readonly string RouteTableEntryListFeatureProvider = @"RouteTableEntryListFeatureProvider";

        /// <summary>
        /// Name of InterfaceAddressListFeatureProvider.
        /// </summary>
        public static readonly string InterfaceAddressListFeatureProvider = @"InterfaceAddressListFeatureProvider";

        /// <summary>
        /// Name of SubnetGatewayFeatureProvider.
        /// </summary>
        public static readonly string SubnetGatewayFeatureProvider = @"SubnetGatewayFeatureProvider";

        /// <summary>
        /// Name of SubnetMembershipFeatureProvider.
        /// </summary>
        public static readonly string SubnetMembershipFeatureProvider = @"SubnetMembershipFeatureProvider";

        
        /// <summary>
        /// Name of VirtualizationRoleFeatureProvider.
        /// </summary>
        public static readonly string VirtualizationRoleFeatureProvider = @"VirtualizationRoleFeatureProvider";
    }
}
