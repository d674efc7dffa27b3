/*
 * Supplies the CAM table link provider: each Generate call creates a new CamLinkProvider labelled
 * "CAM table links", and Description reports its KnownTopologyLinkProviders key.
 */
using ValteMex.Orion.Topology.Framework.Actions.LinkProviders;
using ValteMex.Orion.Topology.Framework.Engine;
using System.Collections.Generic;
namespace ValteMex.NTM.Topology.Calculation.LinkProviders.Generators
{
    internal class CamProviderGenerator : ILinkProvidersGenerator
    {
        public ILinkProvider Generate(ICollectionsStore collections, INodeFactory factory, List<ILinkMapper> mappers)
        {
            return CamLinkProvider.Create("CAM table links");
        }

        public string Description => KnownTopologyLinkProviders.CamLinkProvider;
    }
}
