using System;

// ReSharper disable InconsistentNaming

namespace ValteMex.Licensing.Gen4.Store {
    using ValteMex.Licensing.Gen4.Interfaces;
    using ValteMex.Licensing.Gen4.Models;

    /// <summary>
    /// Caches information for each license container that the product would like us to know about.
    /// </summary>
    public interface IAncillaryContainerDetails {
        /// <summary>
        /// Every property is nullable. Null means nothing has been cached for this container, not a
        /// zero date or version.
        /// </summary>
        DateTime?                   LastOnlineCheck         { get; set; }
        Version                     ProductVersion          { get; set; }
        DateTime?                   RtmDate                 { get; set; }
        int?                        LicenseTemplateId       { get; set;}
        /// <summary>
        /// Null means no telemetry state was recorded. A recorded NotSent is a different state.
        /// </summary>
        TelemetryLastKnownState?    TelemetryState          { get; set; }

        /// <summary>
        /// Causes us to ignore the "already did" marker and find and expire any "old" evaluations. If no date is set
        /// this should make the state unknown.
        /// </summary>
        /// <returns></returns>
        bool ExpireEvals();

        /// <summary>
        /// Should return cached or persistent state information about the specific license, if any exists.
        /// </summary>
        /// <param name="details"></param>
        /// <returns></returns>
        IAncillaryLicenseDetails GetLicense(ILicense details);
    }
}
