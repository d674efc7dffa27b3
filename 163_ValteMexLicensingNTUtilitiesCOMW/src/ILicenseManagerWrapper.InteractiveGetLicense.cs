/*
 * A COM-visible interface with one call that returns a product license, with an option to show
 * interactive license UI first.
 */
using System.Runtime.InteropServices;

namespace ValteMex.Licensing.NTUtilities.COMWrapper
{
    [ComVisible(true)]
    [GuidAttribute("96FA9472-8634-4b20-AC10-47F85FA2E9C2")]
    public interface ILicenseManagerWrapper
    {
        IProductLicenseWrapper GetLicense(bool interactive);
    }
}
