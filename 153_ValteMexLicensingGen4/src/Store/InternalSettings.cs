using System;
using ValteMex.Licensing.Gen4.Interfaces;

namespace ValteMex.Licensing.Gen4.Store
{
    /// <summary>
    /// This class will bundle up all internal settings that are specific enough not to be considered part
    /// of the public API, but should still be exposed for informational purposes.
    /// Using this central class as a dumping ground allows us to minimize changes and settings-related
    /// overloads to our central API.
    /// </summary>
    public class InternalSettings
    {
        /// <summary>
        /// These constants give the default values of the timing properties below.
        /// </summary>
        public const int DefaultLicenseUpdateFrequencyHours = 24;
        /// <summary>
        /// The same value is used as the default for both the warmup delay and the resume delay.
        /// </summary>
        public const int DefaultBackgroundSyncWarmupMinutes = 5;

        /// <summary>
        /// Gets or sets a representation of the global proxy configuration to use when needed.  By default, this is
        /// null and the global proxy determination will be performed.
        /// </summary>
        public IProxyConfig GlobalProxyConfig { get; set; } = null;

        /// <summary>
        /// Gets or sets the date used to determine if licenses should have a bypassed RTM expiration.
        /// </summary>
        public DateTime RtmBypassDate { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Gets or sets the delegate used whenever a top-level license is parsed from the store, that given an
        /// ILicenseDetail should indicate whether it's RTM expiration dates should be bypassed.
        /// </summary>
        public Func<ILicenseDetail, bool> IsRtmBypassableDelegate { get; set; } = null;

        /// <summary>
        /// Gets or sets the time delay (from startup) to wait before starting background sync.  If set to TimeSpan.Zero
        /// then background syncing will not be performed.  Defaults to 5 minutes.
        /// </summary>
        public TimeSpan BackgroundSyncWarmupDelay { get; set; } = TimeSpan.FromMinutes( DefaultBackgroundSyncWarmupMinutes );

        /// <summary>
        /// Gets or sets the time delay (from notification to resume) to wait before resuming background syncing.  Defaults to 5 minutes.
        /// </summary>
        public TimeSpan BackgroundSyncResumeDelay { get; set; } = TimeSpan.FromMinutes( DefaultBackgroundSyncWarmupMinutes );

        /// <summary>
        /// Gets or sets the default frequency of searching for license updates in the background.
        /// Defaults to 24*60 minutes.
        /// </summary>
        public TimeSpan DefaultLicenseUpdateFrequency { get; set; } = TimeSpan.FromHours( DefaultLicenseUpdateFrequencyHours );

        /// <summary>
        /// Need to track specific site ID with which to order.
        /// </summary>
        public string SiteIdentifier { get; set; } = null;

    }
}
