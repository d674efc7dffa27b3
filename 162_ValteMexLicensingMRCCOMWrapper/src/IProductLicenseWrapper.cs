/*
 * Declares a COM-visible, read-only interface that describes a product license (its type, names,
 * activation key, expiration dates and validity flags), along with the byte-backed enum it uses
 * for the license type. Both carry fixed GUIDs, which COM clients bind to.
 */
using System;

namespace ValteMex.Licensing.MRC.COMWrapper
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("A117F152-8F2C-4845-BE50-88EB4CFD8D64")]
    public interface IProductLicenseWrapper
    {
        LicenseTypeWrapper LicenseType { get; }
        string ProductName { get; }
        int LicenseVersion { get; }
        string DisplayName { get; }
        string DisplayDescription { get; }
        string ActivationKey { get; }
        DateTime Expiration { get; }
        int ExpirationDaysLeft { get; }
        DateTime MaintenanceExpiration { get; }
        bool HasValidLicense { get; }
        bool IsEvaluationOrTempKey { get; }
        bool Expired { get; }
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("3A6DCBF8-963F-4e1e-8EAC-F39F88BE0873")]
    public enum LicenseTypeWrapper : byte
    {
        /// <summary>
        /// COM callers see these explicit numbers. They are not in order, since Beta is 6 but
        /// listed after 7, and no member has the value 2 or 5.
        /// </summary>
        Evaluation = 0,
        EvalExtension = 1,
        FreeTool = 3,
        Commercial = 4,
        VolumeCommercial = 7,
        Beta = 6,
        MSP = 8
    }
}
