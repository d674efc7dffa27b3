/*
 * Adapts one Gen4 license detail to the COM-visible IProductLicenseWrapper, passing most values
 * straight through and building a display text. The wrapped license may be null, as when
 * GetLicense finds none. HasValidLicense reports that case. IsEvaluationOrTempKey and Expired
 * catch the exception and give false and true, while the other getters read the license directly.
 */
using System;
using System.Runtime.InteropServices;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.NTUtilities.COMWrapper
{
    [ComVisible(true)]
    [Guid("A7865420-C63A-47c5-8DC5-EBE5D070FA0D")]
    public class ProductLicenseWrapper : IProductLicenseWrapper
    {
        private readonly ILicenseDetail _license;

        /// <summary>
        /// Leaves _license null, so HasValidLicense is false and Expired is true for such an
        /// instance.
        /// </summary>
        public ProductLicenseWrapper()
        {

        }

        //#INPUT: A Product Object
        //RESULT: Sets the License to the object returned
        public ProductLicenseWrapper(ILicenseDetail pl)
        {
            _license = pl;
        }

        public LicenseTypeWrapper LicenseType
        {
            get
            {
                // A numeric cast keeps the number, so a Gen4 value of 4 comes out as Commercial,
                // whatever its Gen4 name.
                return (LicenseTypeWrapper)_license.LicenseType;
            }
        }

        public string ProductName
        {
            get
            {
                return _license.ProductName;
            }
        }

        public int LicenseVersion
        {
            get
            {
                return _license.LicenseVersion;
            }
        }

        public string DisplayName
        {
            get
            {
                return _license.DisplayName;
            }
        }

        public string DisplayDescription
        {
            get
            {
                // Evaluation and EvalExtension licenses show only the time left: 5 days gives
                // "Evaluation: 5 days remaining.", and 0 or fewer gives "Evaluation: Expired".
                if (IsEvaluationOrTempKey)
                {
                    return _license.ExpirationDaysLeft > 0 ? String.Format("Evaluation: {0} days remaining.", _license.ExpirationDaysLeft) : "Evaluation: Expired";
                }
                else
                {
                    // Other licenses show the display name, a blank line, the activation key, then
                    // "[ProductName LicenseVersion]" on its own line; a non-empty CustomerId adds
                    // a final "ValteMex ID:" line.
                    return String.IsNullOrEmpty(_license.CustomerId)
                        ? String.Format("{0}{3}{3}{1}{3}[{2} {4}]", _license.DisplayName, _license.ActivationKey, _license.ProductName, Environment.NewLine, _license.LicenseVersion)
                        : String.Format("{0}{4}{4}{1}{4}[{2} {5}]{4}ValteMex ID:  {3}", _license.DisplayName, _license.ActivationKey, _license.ProductName, _license.CustomerId, Environment.NewLine, _license.LicenseVersion);
                }

            }
        }

        public string ActivationKey
        {
            get
            {
                return _license.ActivationKey;
            }
        }

        public DateTime Expiration
        {
            get
            {
                var expires = _license.Expiration;
                return expires;
            }
        }

        public int ExpirationDaysLeft
        {
            get
            {
                var days = _license.ExpirationDaysLeft;
                return days;
            }
        }

        public DateTime MaintenanceExpiration
        {
            get
            {
                return _license.MaintenanceExpiration;
            }
        }

        public bool HasValidLicense
        {
            get
            {
                // Checks only that a license was wrapped, not its expiry or type.
                return _license != null;
            }
        }

        public bool IsEvaluationOrTempKey
        {
            get
            {
                try
                {
                    return _license.LicenseType == ValteMex.Licensing.Gen4.Models.LicenseType.Evaluation || _license.LicenseType == ValteMex.Licensing.Gen4.Models.LicenseType.EvalExtension;
                }
                catch (Exception)
                {
                    // Reached when _license is null, so a missing license never counts as an
                    // evaluation.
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
                    // Zero days left already counts as expired.
                    return _license.ExpirationDaysLeft <= 0;
                }
                catch (Exception)
                {
                    // A null license reports as expired.
                    return true;
                }
            }
        }
    }
}
