/*
 * Exposes one Gen4 license feature to COM as a read-only key and an unsigned 64-bit value, read
 * straight from the wrapped feature on each access.
 */
using System.Runtime.InteropServices;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.NTUtilities.COMWrapper
{
    [ComVisible(true)]
    [Guid("9C1220EE-8698-4324-8DCF-C17FC50C3454")]
    public class LicenseFeatureWrapper : ILicenseFeatureWrapper
    {
        private readonly LicenseFeature feature;

        /// <summary>
        /// Leaves feature null, so Key and Value work only on instances built with the other
        /// constructor.
        /// </summary>
        public LicenseFeatureWrapper()
        {
        }

        public LicenseFeatureWrapper(LicenseFeature feature)
        {
            this.feature = feature;
        }

        public string Key
        {
            get { return feature.Key; }
        }

        public ulong Value
        {
            get { return feature.Value; }
        }
    }

    [ComVisible(true)]
    [Guid("281598ED-723A-4772-844D-1516DF73BB22")]
    public interface ILicenseFeatureWrapper
    {
        string Key { get; }
        ulong Value { get; }
    }
}
