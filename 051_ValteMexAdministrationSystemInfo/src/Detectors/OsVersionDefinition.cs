/*
 * Holds one OS version description: major and minor number, service pack, product type and
 * edition. The edition defaults to NotSpecified when omitted. All properties are settable, so any
 * holder can change them after construction.
 */
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.SystemInfoCollector.Detectors
{
    public class OsVersionDefinition
    {
        public OsVersionDefinition(int majorVersion, int minorVersion, short servicePack, OsProductType osProductType, OsEditionType editionType = OsEditionType.NotSpecified)
        {
            MajorVersion = majorVersion;
            MinorVersion = minorVersion;
            ServicePack = servicePack;
            OsProductType = osProductType;
            OsEditionType = editionType;
        }

        public int MajorVersion { get; set; }
        public int MinorVersion { get; set; }
        public short ServicePack { get; set; }
        public OsProductType OsProductType { get; set; }
        public OsEditionType OsEditionType { get; set; }
    }
}
