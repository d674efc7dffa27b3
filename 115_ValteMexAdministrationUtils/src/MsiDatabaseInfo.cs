/*
 * Holds the identity properties copied out of an MSI database or installed product.
 */
using System;

namespace ValteMex.Administration.Utils
{
    public class MsiDatabaseInfo
    {
        public string ProductCode { get; set; }
        public Version ProductVersion { get; set; }
        public string PackageCode { get; set; }
        public string UpgradeCode { get; set; }
    }
}
