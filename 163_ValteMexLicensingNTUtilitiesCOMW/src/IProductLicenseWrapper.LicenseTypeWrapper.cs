/*
 * Declares the COM-visible license type enum and the read-only interface through which COM clients
 * query a license's type, names, activation key, expiration dates and validity flags.
 */
using System;
using System.Runtime.InteropServices;

namespace ValteMex.Licensing.NTUtilities.COMWrapper
{

    [ComVisible(true)]
    [GuidAttribute("BF47038E-EFF3-4c2c-901E-4E34A7BD051D")]
    public enum LicenseTypeWrapper : byte
    {
        Evaluation = 0,
        EvalExtension = 1,
        FreeTool = 3,
        Commercial = 4,
        VolumeCommercial = 7,
        Beta = 6,
        MSP = 8
    }

    [ComVisible(true)]
    [GuidAttribute("1F2B1242-B2A3-416f-AA23-848F97C1E31B")]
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
}
