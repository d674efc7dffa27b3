/*
 * Plain settable implementation of ILicenseCheckResult that holds a license name, a product
 * version and a check state, with no logic of its own.
 */
using System;
using ValteMex.Administration.Common.Installer;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    public class FakeLicenseCheckResult : ILicenseCheckResult
    {
        public string LicenseName { get; set; }
        public Version ProductVersion { get; set; }
        public LicenseCheckState State { get; set; }
    }
}
