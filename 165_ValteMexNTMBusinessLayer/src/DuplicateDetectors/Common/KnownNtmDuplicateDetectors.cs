/*
 * Fixed numeric ids that the detectors report as DetectorId, and the description strings that
 * detector generators return and that configured detector names are matched against when the
 * factory resolves a generator.
 */
namespace ValteMex.NTM.BusinessLayer.DuplicateDetectors.Common
{
    public static class KnownNtmDuplicateDetectorIds
    {
        public static readonly int HostNameDetectorId = 0;
        public static readonly int IpAddressDetectorId = 1;
        public static readonly int SysNameDetectorId = 2;
    }

    public static class KnownNtmDuplicateDetectors
    {
        public static readonly string HostNameDetector = "HostNameNtmDuplicateDetector";
        public static readonly string IpAddressDetector = "IpAddressNtmDuplicateDetector";
        public static readonly string SysNameDetector = "SysNameNtmDuplicateDetector";
    }
}
