/*
 * An immutable pair of package id and version string, both checked by ParameterCheck at
 * construction; ParseVersion turns the string into a System.Version.
 */
using System;
using ValteMex.Common.Utility;

namespace ValteMex.Orion.Core.Common.PackageManager
{
    public sealed class PackageInfo
    {
        public string PackageId { get; private set; }

        public string Version { get; private set; }

        public PackageInfo(string packageId, string version)
        {
            ParameterCheck.IsNonEmptyString(packageId, nameof(packageId));
            ParameterCheck.IsNonEmptyString(version, nameof(version));

            PackageId = packageId;
            Version = version;
        }

        /// <summary>
        /// Parses again on each call, so "1.2.3" works while a non-numeric string throws.
        /// </summary>
        public Version ParseVersion()
        {
            return new Version(Version);
        }
    }
}
