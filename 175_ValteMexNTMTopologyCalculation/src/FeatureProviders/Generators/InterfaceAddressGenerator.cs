/*
 * Builds the interface address list feature provider from the AddressTableInfo calculation data,
 * using one CalculationHelper both to turn each row's IpAddress into the lookup key and to build
 * that row's address feature.
 */
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.Orion.Topology.Framework.Features;
using ValteMex.Orion.Topology.Framework.Common;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Actions.L3;

namespace ValteMex.NTM.Topology.Calculation.FeatureProviders.Generators
{
    internal class InterfaceAddressGenerator : IFeatureProviderGenerator
    {
        public IFeatureProvider Generate(ICollectionsStore collections, CalculationConfiguration config)
        {
            var helper = new CalculationHelper();

            return InterfaceAddressListFeatureProvider.CreateByIpAddressFeature(
                collections.GetCalculationData<AddressTableInfo>(),
                it => helper.CreateIP(it.IpAddress),
                it => helper.CreateAddressFeature(it, helper.CreateIP));
        }

        /// <summary>
        /// Key under which this generator is registered and selected, taken from
        /// KnownFeatureProviders.
        /// </summary>
        public string Description
        {
            get { return KnownFeatureProviders.InterfaceAddressListFeatureProvider; }
        }

    }
}
