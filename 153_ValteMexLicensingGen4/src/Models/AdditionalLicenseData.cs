using System;

namespace ValteMex.Licensing.Gen4.Models
{
    /// <summary>
    /// Non-licensing data kept per product and license version in the ancillary store.
    /// </summary>
    public class AdditionalLicenseData
    {
        public Version ProductVersion { get; set; }

        public DateTime ProductRtmDate { get; set; }

        public int? LicenseTemplateId { get; set; }

        public TelemetryLastKnownState? TelemetryState { get; set; }
    }
}
