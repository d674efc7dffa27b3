/*
 * Normalizes Version values into four-part form.
 */
using System;

namespace ValteMex.Administration.Contract.Utils.Extensions
{
    public static class VersionExtensions
    {
        public static Version EnsureTrailingZeros(this Version version)
        {
            // Unset Build and Revision are -1 in System.Version, so Math.Max turns 1.2 into
            // 1.2.0.0.
            return new Version(version.Major, version.Minor, Math.Max(0, version.Build), Math.Max(0, version.Revision));
        }

        private static readonly int versionIncrement = 1900;
        public static Version ConvertMsiVersionToProductVersion(this Version versionFromMsi)
        {
            // Adds 1900 to Major and pads like EnsureTrailingZeros: 120.3 becomes 2020.3.0.0.
            return new Version(
                versionFromMsi.Major + versionIncrement,
                versionFromMsi.Minor,
                Math.Max(0, versionFromMsi.Build),
                Math.Max(0, versionFromMsi.Revision));
        }

        public static Version ToVersion(this int version)
        {
            var verString = version.ToString();
            if(verString.Length < 7) 
                throw new ArgumentException($"Version should contain at least 7 digits: {verString}");
            // Dots go after the 4th, 5th and 6th digits: 2020123 gives 2020.1.2.3, and 20201234
            // gives 2020.1.2.34.
            return Version.Parse(verString.Insert(4, ".").Insert(6, ".").Insert(8, "."));
        }
    }
}
