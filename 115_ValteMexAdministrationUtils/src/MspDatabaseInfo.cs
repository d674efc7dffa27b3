/*
 * Holds a patch package's GUID, target product code and version, updated version and upgrade code.
 */
using System;

namespace ValteMex.Administration.Utils
{
    public class MspDatabaseInfo
    {
        public Guid PatchGUID { get; set; }

        public string TargetProductCode { get; set; }

        public Version TargetVersion { get; set; }

        public Version UpdatedVersion { get; set; }

        public string UpgradeCode { get; set; }
    }
}
