/*
 * Declares three discoverable technology types, one each for L2, L3 and VLAN topology, all over
 * DiscoveredNode. Each is exported as ITechnology so a composition container can collect them, and
 * each only overrides an identifier, a localized display name and an icon path.
 */
using System.ComponentModel.Composition;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Topology.Strings;

namespace ValteMex.Topology.Common.Models.Technology
{
  [Export(typeof(ITechnology))]
  public class TechnologyTopologyL2 : TechnologyBase<DiscoveredNode>
  {
    /// <summary>
    /// The three TechnologyID strings are the only values that tell the exports apart by key, so
    /// each must stay distinct from the others.
    /// </summary>
    public override string TechnologyID => "Topology.L2";

    public override string DisplayName => Resources.LIBCODE_YK0_6;

    public override string Icon => "/Orion/images/TopologyItems/icon_direct.png";
  }

  [Export(typeof(ITechnology))]
  public class TechnologyTopologyL3 : TechnologyBase<DiscoveredNode>
  {
    public override string TechnologyID => "Topology.L3";

    public override string DisplayName => Resources.LIBCODE_YK0_7;

    public override string Icon => "/Orion/images/TopologyItems/icon_indirect.png";
  }

  [Export(typeof(ITechnology))]
  public class TechnologyTopologyVlan : TechnologyBase<DiscoveredNode>
  {
    public override string TechnologyID => "Topology.Vlan";

    public override string DisplayName => Resources.LIBCODE_YK0_5;

    public override string Icon => "/Orion/images/TopologyItems/icon_vlan.png";
  }
}
