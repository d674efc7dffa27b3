using ValteMex.Licensing.Gen4.Utils;
using ValteMex.Licensing.Gen4.Models;
using Microsoft.Win32;

namespace ValteMex.Licensing.Gen4.Store
{
    /// <summary>
    /// Details of a license based on a specific serial number
    /// </summary>
    class RegistryAncillaryLicenseDetails : RegistryAncillaryContainerDetails, IAncillaryLicenseDetails
    {
        private readonly LicenseType _type;
        private readonly string _valueName;
        private readonly bool _hasSuffix;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="RegistryAncillaryLicenseDetails"/> class
        /// </summary>
        /// <param name="serialNumber">Node lock key for a nlk, mnlk, or cloud license (null for a cnl)</param>
        /// <param name="type">The type of license specified by the provided node lock key or verson 1 cloud license ID</param>
        /// <param name="suffix">An optional suffix used for distinguishing various licenses with the same serial number (specified by type)</param>
        public RegistryAncillaryLicenseDetails(RegistryUtil regAccess, string serialNumber, LicenseType type, string suffix = null) : base(regAccess, serialNumber)
        {
            _type = type; _hasSuffix = suffix != null;
            // The value name is the numeric license type, for example type 3 with suffix "Family7"
            // becomes "3-Family7".
            _valueName = ((byte)_type).ToString();
            if (suffix != null) { _valueName += "-" + suffix; }
        }
        
        /// <summary>
        /// Number days remaining for this license to be revalidated
        /// </summary>
        /// <value>Null if no value is stored or the stored value is negative</value>
        public int? DaysRemaining
        {
            get
            {
                using (var key = GetKey(AccessMode.Read))
                {
                    int? value = null;
                    if (key != null)
                    {
                        // Assumes a DWord is stored; a value of another kind fails the cast and
                        // throws instead of returning null.
                        value = (int)key.GetValue(_valueName, -1);
                        if (value < 0) { value = null; }
                    }
                    return value;
                }
            }
            set
            {
                using (var key = GetKey(AccessMode.Write))
                {
                    if (key == null) { return; }
                    if (value == null)
                    {
                        // Clearing removes only the suffixed value; an unsuffixed value copied
                        // from it stays.
                        key.DeleteValue(_valueName, false);
                    }
                    else
                    {
                        key.SetValue(_valueName, value, RegistryValueKind.DWord);
                        if (!_hasSuffix) { return; }
                        string name = ((byte)_type).ToString();
                        // A suffixed write also sets the plain type value, but only when none
                        // exists yet, so an existing unsuffixed count is never overwritten.
                        if (key.GetValue(name, null) == null) { key.SetValue(name, value, RegistryValueKind.DWord); }
                    }
                }
            }
        }

        /// <summary>
        /// Force revalidation of this license the next time it is used
        /// </summary>
        public void ForceExprire()
        {
            // Zero days remaining is kept as a stored value and read back as 0, unlike a negative
            // value, which reads as null.
            DaysRemaining = 0;
        }
    }
}
