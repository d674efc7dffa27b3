using System.Linq;
using ValteMex.Orion.Topology.Framework.Actions.FeatureProviders;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Features;

namespace ValteMex.NTM.Topology.Calculation.FeatureProviders.Generators
{
    /// <summary>
    /// Generates an <see cref="CdpDeviceIDFeatureProvider"/> that provides Id mappings based on CDP information.
    /// </summary>
    internal class CdpIdByIpGenerator : IFeatureProviderGenerator
    {
        #region Interface - IFeatureProviderGenerator
        /// <summary>
        /// Generates an <see cref="CdpDeviceIDFeatureProvider"/> that provides Id mappings based on CDP information.
        /// </summary>
        /// <param name="collections">Collection store</param>
        /// <param name="config">Calculation configuration</param>
        /// <returns>Feature provider instance</returns>
        public IFeatureProvider Generate(ICollectionsStore collections, Models.CalculationConfiguration config)
        {
            // One helper serves both key and value selectors.
            var helper = new CalculationHelper();
            // Maps each CDP entry's IP address to its device ID, flattened across all collected
            // CdpInfo records.
            return CdpDeviceIDFeatureProvider.CreateByIpAddress(
                from it in collections.GetCalculationData<Models.CdpInfo>()
                from entry in it.Entries
                select new { IP = entry.IpAddress, DeviceID = entry.DeviceId },
                it => helper.CreateIP(it.IP), it => helper.CreateCdp(it.DeviceID)
            );
        }

        /// <summary>
        /// Returns generator description
        /// </summary>
        public string Description
        {
            // This description is the registration key used by the generator factory.
            get { return KnownFeatureProviders.CdpDeviceIDFeatureProvider; }
        }
        #endregion
    }
}
