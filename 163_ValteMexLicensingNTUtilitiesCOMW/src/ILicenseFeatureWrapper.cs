/*
 * A COM-visible interface that exposes one license feature as a read-only string key and an
 * unsigned 64-bit value.
 */
using System.Runtime.InteropServices;

namespace ValteMex.Licensing.NTUtilities.COMWrapper
{
    [ComVisible(true)]
    [GuidAttribute("281598ED-723A-4772-844D-1516DF73BB22")]
    public interface ILicenseFeatureWrapper
    {
        string Key { get; }
        
        ulong Value { get; }
    }
}
