/*
 * Holds the SRM registry path and value name, a timestamp format for maintenance values, and the
 * mean and seed that SrmRegistrySettings passes to the key generator.
 */
namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector.SrmHelpers
{
    public static class SrmConstants
    {
        public static readonly string SrmRegistryPath = @"SOFTWARE\ValteMex\Orion\SRM";
        public static readonly string StmMaintenanceRegistryKey = "Maintenance";
        public static readonly string StmMaintenanceDateTimeFormat = "yyyy-MM-ddTHH:mm:ss.fff";

        public static readonly double StmDetailsMean = 0.36;
        public static readonly int StmDetailsSecurity = SrmRegistryPath.GetHashCode();
    }
}
