/*
 * Declares the Topology group of settings. Each property's attribute gives its default, whether a
 * server may override it, and which services need a restart after a change. Setters are internal,
 * so code outside this assembly can only read the values. One instance is built lazily and shared
 * through Instance. The two auto-dependency factors scale an interval as their remarks describe:
 * with the defaults 1 and 3 and a 10-minute interval, statuses look back 10 minutes and deletion
 * looks back 30.
 */
using System;
using ValteMex.Settings;

namespace ValteMex.Topology.Common
{
  [SettingGroup("Topology")]
  public class TopologySettings : SettingsBase, ITopologySettings
  {
    /// <summary>
    /// The default calculation configuration lists named phases in order: Layer2, Layer2Links,
    /// Layer3, Layer3Subnets, Layer2CAM, Virtualization and VirtualNodes. Each phase names link
    /// providers, filters, link mappers and node acceptors, followed by deduplicators, provider
    /// key-value settings and result processors. The FeatureProvider key repeats once per provider,
    /// so whatever reads this must accept duplicate keys rather than treat the entries as a unique
    /// map. Since the setting lists no restart dependencies, a change needs no service restart.
    /// </summary>
    private const string DefaultCalculationConfiguration =
      "<?xml version=\"1.0\"?><CalculationConfiguration xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">  <PhaseConfigurations>    <PhaseConfiguration Name=\"Layer2\">      <LinkProviders>        <string>InitProviderGenerator</string>      </LinkProviders>      <Filters />      <LinkMappers />      <NodeAcceptors />    </PhaseConfiguration>    <PhaseConfiguration Name=\"Layer2Links\">      <LinkProviders>        <string>CdpDirectLinkProvider</string>        <string>SysnameDirectLinkProviderGen</string>      </LinkProviders>      <Filters />      <LinkMappers>        <string>IpToIpMapGenerator</string>        <string>SysnameToIpMapGenerator</string>      </LinkMappers>      <NodeAcceptors />    </PhaseConfiguration>    <PhaseConfiguration Name=\"Layer3\">      <LinkProviders>        <string>Layer3NextHopLinkProvider</string>      </LinkProviders>      <Filters />      <LinkMappers />      <NodeAcceptors />    </PhaseConfiguration>    <PhaseConfiguration Name=\"Layer3Subnets\">      <LinkProviders>        <string>Layer3SubnetLinkProvider</string>      </LinkProviders>      <Filters />      <LinkMappers />      <NodeAcceptors />    </PhaseConfiguration>    <PhaseConfiguration Name=\"Layer2CAM\">      <LinkProviders>        <string>CamLinkProvider</string>      </LinkProviders>      <Filters>        <string>SharedPortWithDirectLink</string>        <string>SharedPortWithDirectLinkTransitively</string>        <string>RemoveByTransitiveConnection</string>        <string>FoundPathViaDirectLinks</string>        <string>RemoveOverlappingLinks</string>        <string>RemoveLinksToDuplicateMacAddress</string>        <string>RemoveLinksToBridge</string>        <string>LinksToVirtualNode</string>        <string>LinksToDirectlyConnectedNode</string>      </Filters>      <LinkMappers />      <NodeAcceptors />    </PhaseConfiguration>    <PhaseConfiguration Name=\"Virtualization\">      <LinkProviders>        <string>VirtualizationLinkProvider</string>      </LinkProviders>    </PhaseConfiguration>  <PhaseConfiguration Name=\"VirtualNodes\">    <LinkProviders>      <string>NetworkSegmentProvider</string>      <string>NetworkSegmentLinkProvider</string>    </LinkProviders>    <Filters>      <string>RemoveSegmentLinksWhenOtherPresent</string>      <string>SingleLinkToSegment</string>    </Filters>  </PhaseConfiguration>  </PhaseConfigurations>  <Deduplicators>    <string>IpAddressNodeIdDuplicateDetector</string>    <string>StpBridgeIdDuplicateDetector</string>    <string>SysnameNodeIdDuplicateDetector</string>    <string>NetworkSegmentDeduplicator</string>  </Deduplicators>  <DataProviderConfig>    <ProviderConfig Key=\"AllowedIfTypes\" Value=\"6;53;54;62;69;117;135;136\" />    <ProviderConfig Key=\"StoreSingleLinkedSegments\" Value=\"false\"/>    <ProviderConfig Key=\"ComplementaryLinksSelectorL2\" Value=\"false\"/>    <ProviderConfig Key=\"ComplementaryLinksSelectorL3\" Value=\"true\"/>    <ProviderConfig Key=\"AllowedRouteTypes\" Value=\"1;3;4\" />    <ProviderConfig Key=\"ProvideAlternativeIPs\" Value=\"true\" />    <ProviderConfig Key=\"ArpNodeDataLoader\" Value=\"true\" />    <ProviderConfig Key=\"BridgeNodeDataLoader\" Value=\"true\" />    <ProviderConfig Key=\"CdpNodeDataLoader\" Value=\"true\" />    <ProviderConfig Key=\"InterfacesDataLoader\" Value=\"true\" />    <ProviderConfig Key=\"IpAddressesNodeDataLoader\" Value=\"true\" />    <ProviderConfig Key=\"LldpNodeDataLoader\" Value=\"true\" />    <ProviderConfig Key=\"MacNodeDataLoader\" Value=\"true\" />    <ProviderConfig Key=\"Mib2NodeDataLoader\" Value=\"true\" />    <ProviderConfig Key=\"NodesLoader\" Value=\"true\" />    <ProviderConfig Key=\"PortMapNodeDataLoader\" Value=\"true\" />    <ProviderConfig Key=\"RouteNodeDataLoader\" Value=\"true\" />    <ProviderConfig Key=\"StpNodeDataLoader\" Value=\"true\" />    <ProviderConfig Key=\"VirtualizationDataLoader\" Value=\"false\" />    <ProviderConfig Key=\"DiscoveryScopeLoader\" Value=\"false\" />    <ProviderConfig Key=\"SkipDuplicatedMacs\" Value=\"true\" />    <ProviderConfig Key=\"SkipDuplicatedIps\" Value=\"true\" />    <ProviderConfig Key=\"MaxIterationForFeatureProviders\" Value=\"20\"/>    <ProviderConfig Key=\"MaxIdenticalHashesForNewNodes\" Value=\"3\"/>    <ProviderConfig Key=\"MaxNewNodesGeneratedByLinkProvider\" Value=\"10000\"/>    <ProviderConfig Key=\"SkipMacAddressComparisonForLayer2\" Value=\"true\"/>    <ProviderConfig Key=\"FeatureProvider\" Value=\"IpByIdFeatureProvider\" />    <ProviderConfig Key=\"FeatureProvider\" Value=\"VirtualizationRoleFeatureProvider\" />    <ProviderConfig Key=\"FeatureProvider\" Value=\"SysnameByIpFeatureProvider\" />    <ProviderConfig Key=\"FeatureProvider\" Value=\"IpAddressListFeatureProviderByMac\" />    <ProviderConfig Key=\"FeatureProvider\" Value=\"IpAddressListFeatureProviderByCdp\" />    <ProviderConfig Key=\"FeatureProvider\" Value=\"CdpDeviceIDFeatureProvider\" />    <ProviderConfig Key=\"FeatureProvider\" Value=\"PortInterfaceMapFeatureProvider\" />    <ProviderConfig Key=\"FeatureProvider\" Value=\"InterfaceIndexMapFeatureProvider\" />    <ProviderConfig Key=\"FeatureProvider\" Value=\"BridgeFeatureProvider\" />    <ProviderConfig Key=\"FeatureProvider\" Value=\"RouteTableEntryListFeatureProvider\" />    <ProviderConfig Key=\"FeatureProvider\" Value=\"InterfaceAddressListFeatureProvider\" />    <ProviderConfig Key=\"FeatureProvider\" Value=\"PhysicalAddressMapFeatureProvider\" />    <ProviderConfig Key=\"FeatureProvider\" Value=\"SubnetGatewayFeatureProvider\" />    <ProviderConfig Key=\"FeatureProvider\" Value=\"SubnetMembershipFeatureProvider\" />    <ProviderConfig Key=\"TopologyConnectionBuilder\" Value=\"ValteMex.Orion.Core.Topology.Calculation.CoreTopologyConnectionBuilder, ValteMex.Orion.Core.Topology\" />    <ProviderConfig Key=\"LinksFilterListener\" Value=\"ValteMex.Orion.Topology.Framework.Engine.DefaultLinksFilterListener, ValteMex.Orion.Topology.Framework\" />  </DataProviderConfig>  <ResultProcessors>    <string>CalculationNodesResultProcessor</string>    <string>L2LinksResultProcessor</string>    <string>L3LinksResultProcessor</string>  </ResultProcessors></CalculationConfiguration>";

    /// <summary>
    /// With a private constructor, the Lazy factory below is the only place an instance is created.
    /// </summary>
    private TopologySettings()
    {
    }

    /// <summary>
    /// The first access builds the instance, and every later access returns that same object.
    /// </summary>
    public static TopologySettings Instance => instance.Value;

    /// <summary>
    ///   Enables topology processing
    /// </summary>
    [Setting(Default = true, AllowServerOverride = false, ServiceRestartDependencies = new[] { "OrionModuleEngine" })]
    public bool TopologyEnabled { get; internal set; }

    /// <summary>
    ///   Use 64-bit mode to run topology calculation
    /// </summary>
    [Setting(Default = false, AllowServerOverride = false,
      Description =
        "Select to run Topology Calculation in 64-bit mode. By default, it runs in 32-bit mode.")]
    public bool TopologyCalculation64bitEnabled { get; internal set; }

    /// <summary>
    ///   Discover Topology every x hours
    /// </summary>
    [Setting(Default = "02:00:00", AllowServerOverride = false,
      ServiceRestartDependencies = new[] { "OrionModuleEngine" })]
    public TimeSpan TopologyCalculationFrequency { get; internal set; }

    /// <summary>
    ///   A time span to wait for results before estimate them complete (and report status errors)
    /// </summary>
    [Setting(Default = "00:02:00", AllowServerOverride = false,
      ServiceRestartDependencies = new[] { "OrionModuleEngine" })]
    public TimeSpan TopologyCalculationDelay { get; internal set; }

    /// <summary>
    ///   Topology Calculation configuration
    /// </summary>
    [Setting(
      Default = DefaultCalculationConfiguration,
      AllowServerOverride = false, ServiceRestartDependencies = new string[] { },
      Description =
        "This topology calculation configuration was formerly stored in Calculation.cfg")]
    public string CalculationConfiguration { get; internal set; }

    /// <summary>
    ///   Topology timeout for SNMP polling.
    /// </summary>
    [Setting(Default = "02:00:00", AllowServerOverride = true,
      Description =
        "Topology timeout for SNMP polling. By default is 120 minutes.")]
    public TimeSpan SnmpTopologyTimeout { get; internal set; }

    /// <summary>
    ///   Topology maximum replies for SNMP polling.
    /// </summary>
    [Setting(Default = 50, AllowServerOverride = true, 
      Description =
        "Topology maximum replies count for SNMP polling. By default is 50.")]
    public int SnmpTopologyMaxReplies { get; internal set; }

    /// <summary>
    ///   Flag to use 64-bit worker if possible.
    /// </summary>
    [Setting(Default = true, AllowServerOverride = true, 
      Description =
        "Prefer to use a 64-bit worker. True by default.")]
    public bool Prefer64Worker { get; internal set; }
    

    /// <summary>
    ///   A regular expression for extraction PortId from interface name taken from VeloCloud API.
    /// </summary>
    [Setting(Default = "\\d+$", AllowServerOverride = true, ServiceRestartDependencies = new string[] { },
      Description =
        "A regular expression for extraction PortID from interface name taken from VeloCloud API.")]
    public string VeloCloudPortIdRegEx { get; internal set; }

    /// <summary>
    ///   Factor used to calculate dependency statuses by interval: current time – (interval * main factor)
    /// </summary>
    [Setting(Default = 1, AllowServerOverride = true, ServiceRestartDependencies = new[] { "OrionModuleEngine" })]
    public int AutoDependencyRootCalculationFactor { get; internal set; }

    /// <summary>
    ///   Factor used to calculate deletion by interval: current time – (interval * delete factor)
    /// </summary>
    [Setting(Default = 3, AllowServerOverride = true, ServiceRestartDependencies = new[] { "OrionModuleEngine" })]
    public int AutoDependencyDeleteDelayFactor { get; internal set; }

    /// <summary>
    /// This flag pairs with the renewal interval below. Both allow a server override, and a change
    /// to either restarts OrionModuleEngine.
    /// </summary>
    [Setting(Default = true, AllowServerOverride = true, ServiceRestartDependencies = new[] { "OrionModuleEngine" })]
    public bool AutoDependencyEnableCacheTopologyConnections { get; internal set; }

    /// <summary>
    /// The int itself holds no unit, so "minutes" rests only on the name. The default of 30 applies
    /// when nothing is stored.
    /// </summary>
    [Setting(Default = 30, AllowServerOverride = true, ServiceRestartDependencies = new[] { "OrionModuleEngine" })]
    public int AutoDependencyTopologyConnectionsCacheRenewalInMinutes { get; internal set; }

    /// <summary>
    /// The Lazy constructor used here, given only a factory, is thread-safe with
    /// ExecutionAndPublication, so concurrent first reads still create just one TopologySettings.
    /// </summary>
    private static readonly Lazy<TopologySettings> instance = new Lazy<TopologySettings>(() => new TopologySettings());
  }
}
