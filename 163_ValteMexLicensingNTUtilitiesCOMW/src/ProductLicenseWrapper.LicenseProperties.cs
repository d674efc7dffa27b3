/*
 * Exposes an ILicenseDetail to COM by forwarding most properties and deriving a few.
 * IsEvaluationOrTempKey counts Evaluation and EvalExtension licenses as temporary, and also
 * Commercial licenses whose expiration is not DateTime.MaxValue. DisplayDescription and Expired
 * both branch on that result. HasValidLicense only tests whether a license is wrapped, which
 * matters because GetSingleLicense can return null.
 */
using System;
using ValteMex.Licensing.Gen4;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using System.Runtime.InteropServices;

namespace ValteMex.Licensing.NTUtilities.COMWrapper
{
    [ComVisible(true)]
    [GuidAttribute("A7865420-C63A-47c5-8DC5-EBE5D070FA0D")]
    public class ProductLicenseWrapper : IProductLicenseWrapper
    {
        private readonly ILicenseDetail _license;

        /// <summary>
        /// Leaves _license null, so only HasValidLicense, IsEvaluationOrTempKey and Expired can be
        /// read without throwing.
        /// </summary>
        public ProductLicenseWrapper()
        {
            
        }

        public ProductLicenseWrapper(ILicenseDetail pl)
        {
            _license = pl;
        }

        public LicenseTypeWrapper LicenseType => (LicenseTypeWrapper)_license.LicenseType;
        public string ProductName => _license.ProductName;
        public int LicenseVersion => _license.LicenseVersion;
        public string DisplayName => _license.DisplayName;
        public string DisplayDescription
        {
            get
            {
                if (IsEvaluationOrTempKey)
                {
                    // For example, 5 days left gives "Evaluation: 5 days remaining.", and 0 or
                    // fewer gives "Evaluation: Expired".
                    return _license.ExpirationDaysLeft > 0 ? $"Evaluation: {_license.ExpirationDaysLeft} days remaining." : "Evaluation: Expired";
                } 
                // A non-temporary license shows its name, a blank line, the activation key, then
                // the product and version in brackets, with a customer ID line added only when one
                // is set.
                return !string.IsNullOrEmpty(_license.CustomerId)
                    ? $"{_license.DisplayName}{Environment.NewLine}{Environment.NewLine}{_license.ActivationKey}{Environment.NewLine}[{_license.ProductName} {_license.LicenseVersion}]{Environment.NewLine}ValteMex ID:  {_license.CustomerId}"
                    : $"{_license.DisplayName}{Environment.NewLine}{Environment.NewLine}{_license.ActivationKey}{Environment.NewLine}[{_license.ProductName} {_license.LicenseVersion}]";
            }
        }

        public string ActivationKey => _license.ActivationKey;
        public DateTime Expiration => _license.Expiration;
        public int ExpirationDaysLeft => _license.ExpirationDaysLeft;
        public DateTime MaintenanceExpiration => _license.MaintenanceExpiration;
        public bool HasValidLicense => _license != null;

        public bool IsEvaluationOrTempKey
        {
            get
            {
                try
                {
                    // Because && binds tighter than ||, the expiration test applies only to
                    // Commercial, so a Commercial license expiring at DateTime.MaxValue counts as
                    // permanent.
                    return (LicenseTypeWrapper)_license.LicenseType == LicenseTypeWrapper.Evaluation || 
                           (LicenseTypeWrapper)_license.LicenseType == LicenseTypeWrapper.EvalExtension ||
                           (LicenseTypeWrapper)_license.LicenseType == LicenseTypeWrapper.Commercial && _license.Expiration != DateTime.MaxValue;
                }
                catch (Exception)
                {
                    // Reached when _license is null or reading it throws, so an empty wrapper
                    // reports the license as not temporary.
                    return false;
                }
            }
        }

        public bool Expired
        {
            get
            {
                try
                {
                    // Only temporary licenses can be expired here, and 0 days left already counts
                    // as expired, which matches the "Expired" text in DisplayDescription.
                    if (IsEvaluationOrTempKey)
                    {
                        return _license.ExpirationDaysLeft <= 0;
                    }
                    return false;
                }
                catch (Exception)
                {
                    // A null license never reaches this point, because IsEvaluationOrTempKey
                    // returns false for it and Expired returns false; other failures are reported
                    // as expired.
                    return true;
                }
            }
        }
    }
}
