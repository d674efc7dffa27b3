using System;
using ValteMex.Licensing.Gen4.Interfaces;

namespace ValteMex.Licensing.Gen4.Models
{
    /// <summary>
    /// Maintenance state of one license against a target license version and release date.
    /// </summary>
    public class MaintCheckResult
    {
        public ILicenseDetail License { get; set; }

        public MaintCheckState Status { get; set; }

        public Version ProductVersion { get; set; }

        public int TargetLicenseVersion { get; set; }

        public DateTime TargetRtm { get; set; }

        public override string ToString()
        {
            return $"{License?.ProductName}:{License?.LicenseVersion}:{License?.ActivationKey} -> {TargetLicenseVersion} ({TargetRtm:d}, {ProductVersion}) = {Status}";
        }
    }
}
