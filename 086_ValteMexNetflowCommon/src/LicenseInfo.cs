/*
 * Static snapshot of build and license data. The static constructor fills it once before first
 * use, from BuildInfo plus fixed license values.
 */
using System;

namespace ValteMex.Netflow.Common
{
    public static class LicenseInfo
    {
        public static readonly Version Version;

        public static readonly string VersionDisplayString;

        public static readonly string ApplicationName;

        public static readonly DateTime BuildTime;

        public static readonly int LicenseVersion;

        public static readonly string LicenseSpecification;

        static LicenseInfo()
        {
            ApplicationName = BuildInfo.ApplicationName;
            Version = BuildInfo.Version;
            VersionDisplayString = Version.ToString(3);
            BuildTime = BuildInfo.BuildTime;
            LicenseVersion = 3;
            LicenseSpecification = string.Empty;
        }
    }
}
