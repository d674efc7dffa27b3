/*
 * Builds the initial link provider that seeds nodes by node ID. Each NodeInfo record's DiscoveryId
 * becomes a node ID through CalculationHelper, and the resulting sequence is passed with the node
 * factory to InitLinkProvider.CreateByNodeID.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.Orion.Topology.Framework.Features;
using ValteMex.Orion.Topology.Framework.Common;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Actions.LinkProviders;

namespace ValteMex.NTM.Topology.Calculation.LinkProviders.Generators
{
    internal class InitProviderGenerator : ILinkProvidersGenerator
    {
        public ILinkProvider Generate(ICollectionsStore collections, INodeFactory factory, List<ILinkMapper> mappers)
        {

            var helper = new CalculationHelper();


            return InitLinkProvider.CreateByNodeID("Node generator by NodeID",
                factory,
               collections.GetCalculationData<NodeInfo>()
                     .Select(it => helper.CreateNodeId(it.DiscoveryId.GetValueOrDefault(-1))));
        }

        public string Description
        {
            get { return KnownTopologyLinkProviders.InitProvider; }
        }
    }
}
