// The product library NTUtilities.Licensing.Common is not in the tree; this holds the licence
// identity that the NT utilities licensor (093), the MRC licensor (164) and the COM wrapper (163)
// read. The product is the one whose evaluation file they load, "DRS-10-Evaluation.lic".
using System;
using System.IO;
using System.Reflection;

namespace NTUtilities.Licensing.Common
{
    public static class LicenseInfo
    {
        public static readonly string ProductName = "DRS";
        public static readonly int LicenseVersion = 10;
        public static readonly Version Version = new Version(10, 0);
        public static readonly string VersionDisplayString = Version.ToString();
        // a release build: no "RC n" style specification
        public static readonly string ProductVersionSpecification = string.Empty;
        // the time this assembly was built
        public static readonly DateTime BuildTime = File.GetLastWriteTimeUtc(Assembly.GetExecutingAssembly().Location);
    }

    public static class BuildInfo
    {
        // 153's display name for DRS
        public static readonly string ApplicationName = "TelneLor Remote Support";
    }
}
