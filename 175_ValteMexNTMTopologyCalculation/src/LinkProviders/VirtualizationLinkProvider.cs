using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Topology.Calculation.Features;
using ValteMex.NTM.Topology.Calculation.Links;
using ValteMex.Orion.Topology.Framework.Actions;
using ValteMex.Orion.Topology.Framework.Actions.LinkProviders;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Features;

namespace ValteMex.NTM.Topology.Calculation.LinkProviders
{
    /// <summary>
    /// Links each virtualization host (a node whose virtualization device roles list guest addresses)
    /// to the known nodes that hold one of those addresses. Every node is asked in turn, so the host
    /// side alone gives each link once.
    /// </summary>
    internal class VirtualizationLinkProvider : LinkProviderBase
    {
        public VirtualizationLinkProvider() : base("Virtualization links")
        {
        }

        public override IEnumerable<ILinkTo> GetLinksToCurrentNodes(INode nodeInfo)
        {
            var device = nodeInfo.GetFeature<VirtualizationDevice>(NtmKnownTopologyFeatures.VirtualizationDevice);
            if (device.IsNone)
            {
                return new List<ILinkTo>();
            }

            var guests = device.Value.Roles.SelectMany(r => r.GuestAddresses)
                .Select(IpAddress.TryCreate).Where(ip => ip != null).ToList();

            return Known.Values
                .Where(n => !n.Id.Equals(nodeInfo.Id) && NodeKeys.Ips(n).Any(guests.Contains))
                .Select(n => (ILinkTo)new VirtualizationLink(nodeInfo.Id, n.Id))
                .ToList();
        }
    }
}
