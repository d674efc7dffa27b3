/*
 * Builds an IP address list provider that maps discovery node IDs to IP addresses. Each node's own
 * address is paired with its DiscoveryId. Each address table entry is paired with the ID of the
 * node whose address owns that table, and it is kept only when its interface type is among the
 * types the configuration allows. Interface records are loaded only when the ProvideAlternativeIPs
 * setting is true.
 */
using System.Linq;
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.Orion.Topology.Framework.Actions.FeatureProviders;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Features;

namespace ValteMex.NTM.Topology.Calculation.FeatureProviders.Generators
{
    /// <summary>
    /// Generates an <see cref="IpAddressListFeatureProvider"/> that provides IP mappings based on IDs.
    /// </summary>
    internal class IpByIdGenerator : IFeatureProviderGenerator
    {
        #region Interface - IFeatureProviderGenerator
        /// <summary>
        /// Generates an <see cref="IpAddressListFeatureProvider"/> that provides IP mappings based on IDs.
        /// </summary>
        /// <param name="collections">Collection store</param>
        /// <param name="config">Calculation configuration</param>
        /// <returns>Feature provider instance</returns>
        public IFeatureProvider Generate(ICollectionsStore collections, CalculationConfiguration config)
        {
            var nodeInfos = collections.GetCalculationData<NodeInfo>();

            var ifaceMAPconfig = config.DataProviderConfig.FirstOrDefault(c => c.Key.Equals(KnownDataProviderConfigs.ProvideAlternativeIPs, System.StringComparison.InvariantCultureIgnoreCase));
            // Only a value equal to "True", in any case, turns the option on. A missing key or any
            // other value leaves it off, and an empty interface list is passed to the
            // interface-type check below.
            bool provideAlternativeIPs = ifaceMAPconfig != null && ifaceMAPconfig.Value.Equals(bool.TrueString, System.StringComparison.InvariantCultureIgnoreCase);
            var interfaceInfos = provideAlternativeIPs ? collections.GetCalculationData<TopologyInterface>() : new System.Collections.Generic.List<TopologyInterface>();

            System.Func<ValteMex.Orion.Topology.Framework.Features.IpAddress, int> getId = s =>
            {
                if (s == null) return -1;

                var q = nodeInfos.FirstOrDefault(n => s.Equals(Orion.Topology.Framework.Features.IpAddress.TryCreate(n.IpAddress)));
                if (q != null)
                {
                    return q.DiscoveryId ?? -1;
                }

                return -1;
            };

            var helper = new CalculationHelper();
            var allowedInterfaceTypes = CalculationHelper.GetAlowedInterfaceTypes(config);

            // Both queries project to the same anonymous type {int Id, string IP}, which lets them
            // be joined into one sequence. The queries are lazy, so getId and the interface-type
            // filter run only when that sequence is enumerated.
            return IpAddressListFeatureProvider.CreateByNodeId(
                  helper.JoinSequences(

                  from entry in nodeInfos
                  select new { Id = entry.DiscoveryId ?? -1, IP = entry.IpAddress },

                  from entry in collections.GetCalculationData<AddressTableInfo>()
                  from it in entry.Entries
                  where allowedInterfaceTypes.Contains(CalculationHelper.GetInterfaceType(Orion.Topology.Framework.Features.IpAddress.TryCreate(entry.IpAddress), it.IfIndex, interfaceInfos))
                  select new { Id = getId(Orion.Topology.Framework.Features.IpAddress.TryCreate(entry.IpAddress)), IP = it.IpAddress }

                  )
                  , it => helper.CreateNodeId(it.Id), it => helper.CreateIP(it.IP)
              );
        }

        /// <summary>
        /// Returns generator description
        /// </summary>
        public string Description
        {
            get { return KnownFeatureProviders.IpAddressListFeatureProviderByNodeId; }
        }
        #endregion
    }
}
