/*
 * Adapts a LicenseFeature to the COM feature interface by forwarding Key and Value to the wrapped
 * instance on every read.
 */
using ValteMex.Licensing.Gen4.Models;
using System.Runtime.InteropServices;

namespace ValteMex.Licensing.NTUtilities.COMWrapper
{
    [ComVisible(true)]
    [GuidAttribute("9C1220EE-8698-4324-8DCF-C17FC50C3454")]
    public class LicenseFeatureWrapper : ILicenseFeatureWrapper
    {
        private readonly LicenseFeature feature;

        /// <summary>
        /// Leaves feature unset, so reading Key or Value on an instance built this way goes through
        /// a null reference and throws.
        /// </summary>
        public LicenseFeatureWrapper()
        {
            
        }

        public LicenseFeatureWrapper(LicenseFeature feature)
        {
            this.feature = feature;
        }

        public string Key => feature.Key;

        public ulong Value => feature.Value;
    }
}
