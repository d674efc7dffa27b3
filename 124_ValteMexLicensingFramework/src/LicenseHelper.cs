using System;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Contains static methods that can help you with licensing.
    /// </summary>
    public static class LicenseHelper
    {
        /// <summary>
        /// Gets a string representation of a license type. This can be used in user interface.
        /// </summary>
        /// <param name="licenseType">Type of the license.</param>
        /// <returns>String representation of a license type</returns>
        public static string GetLicenseTypeDisplayName(LicenseType licenseType)
        {
            // Enum ToString yields the member name, so renaming a LicenseType member changes the
            // text shown. An undefined numeric value is shown as its number.
            return licenseType.ToString();
        }
    }
}
