using System.Runtime.InteropServices;

namespace ValteMex.Licensing.NTUtilities.COMWrapper
{
    /// <summary>
    /// The GUID and member order form the COM contract.
    /// </summary>
    [ComVisible(true)]
    [Guid("96FA9472-8634-4b20-AC10-47F85FA2E9C2")]
    public interface ILicenseManagerWrapper
    {
        //#INPUT: Nothing
        IProductLicenseWrapper GetLicense(); //Returns a single product object
    }
}
