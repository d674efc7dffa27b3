// The product library MRC.Licensing.Common is not in the tree; this holds the licence identity
// that the MRC licensor (164) reads: product DMRC (its licence files are "DMRC-*.lic") of the
// same release as NTUtilities.Licensing.Common's DRS 10.
using System;
using System.IO;
using System.Reflection;

namespace MRC.Licensing.Common
{
    public static class BuildInfo
    {
        // 153's display name for DMRC
        public static readonly string ApplicationName = "TelneLor Mini Remote Control";
        // the time this assembly was built
        public static readonly DateTime BuildTime = File.GetLastWriteTimeUtc(Assembly.GetExecutingAssembly().Location);
        public static readonly Version Version = new Version(10, 0);
    }

    public static class LicenseInfo
    {
        public static readonly string ProductName = "DMRC";
        public static readonly int LicenseVersion = 10;
        public static readonly Version Version = BuildInfo.Version;
        // a release build: no "RC n" style specification
        public static readonly string ProductVersionSpecification = string.Empty;
        public static readonly DateTime BuildTime = BuildInfo.BuildTime;
    }
}
