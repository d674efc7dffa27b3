using System.Linq;
using ValteMex.Orion.Topology.Framework.Actions.FeatureProviders;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Features;

namespace ValteMex.NTM.Topology.Calculation.FeatureProviders.Generators
{
    /// <summary>
    /// Generates an <see cref="IpAddressListFeatureProvider"/> that provides IP mappings based on CDP information.
    /// </summary>
    internal class IpByCDPGenerator : IFeatureProviderGenerator
    {
        #region Interface - IFeatureProviderGenerator
        /// <summary>
        /// Generates an <see cref="IpAddressListFeatureProvider"/> that provides IP mappings based on CDP information.
        /// </summary>
        /// <param name="collections">Collection store</param>
        /// <param name="config">Calculation configuration</param>
        /// <returns>Feature provider instance</returns>
        public IFeatureProvider Generate(ICollectionsStore collections, Models.CalculationConfiguration config)
        {
            // A single helper instance serves both selectors for the whole sequence.
            var helper = new CalculationHelper();
            // One provider is built from every entry of every collected CdpInfo record. The first
            // selector gives the lookup key and the second gives the mapped value.
            return IpAddressListFeatureProvider.CreateByMac(
                from it in collections.GetCalculationData<Models.CdpInfo>()
                from elem in it.Entries
                select new { MAC = elem.DeviceId, IP = elem.IpAddress },
                it => helper.GetValidAddress(helper.CreateMac(it.MAC)), it => helper.CreateIP(it.IP)
            );
        }

        /// <summary>
        /// Returns generator description
        /// </summary>
        public string Description
        {
            // The factory registers this generator under this description, so changing the value
            // changes the name configurations must use.
            get { return KnownFeatureProviders.IpAddressListFeatureProviderByCdp; }
        }
        #endregion
    }
}
