/*
 * Holds administration-service settings: daily run times given in UTC, auto-update and
 * temporary-file-cleaning switches, a simultaneous download limit, and account lockout rules. With
 * the defaults, the daily jobs run in the order 02:45 auto update, 03:00 catalog check, 03:15 temp
 * clean. The first seven settings are visible only under the "hasRight('admin')" expression and
 * list the administration service as a restart dependency. The two lockout settings set neither a
 * visibility expression nor restart dependencies. Only one instance exists, created lazily.
 */
using ValteMex.Settings;
using System;

namespace ValteMex.Orion.Core.Common.Settings
{
    public class ValteMexAdministrationSettings : SettingsBase
    {
        private ValteMexAdministrationSettings(){}

        public static ValteMexAdministrationSettings Instance => LazyInstance.Value;
        private static readonly Lazy<ValteMexAdministrationSettings> LazyInstance = 
            new Lazy<ValteMexAdministrationSettings>(() => new ValteMexAdministrationSettings());
        
        /// <summary>
        /// The default "03:00:00" is read as a time of day in hh:mm:ss form.
        /// </summary>
        [Setting(Default = "03:00:00", Description = "Time when daily product catalog update will run - 24H time format in UTC",
            Visibility = "hasRight('admin')",
            ServiceRestartDependencies = new[] {"ValteMexAdministration"})]
        public TimeSpan ProductCatalogCheckTimeUtc { get; internal set; }

        [Setting(Default = "02:45:00", Description = "Time when SWA auto update will run - 24H time format in UTC",
            Visibility = "hasRight('admin')",
            ServiceRestartDependencies = new[] {"ValteMexAdministration"})]
        public TimeSpan SwaAutoUpdateCheckTime { get; internal set; }

        /// <summary>
        /// The boolean default is written as the string "true", whereas the integer settings use
        /// numeric defaults.
        /// </summary>
        [Setting(Default = "true", Description = "ValteMex Administration service auto update is allowed.",
            Visibility = "hasRight('admin')",
            ServiceRestartDependencies = new[] {"ValteMexAdministration"})]
        public bool AllowSwaAutoUpdate { get; internal set; }

        [Setting(Default = "true", Description = "ValteMex Administration service temporary files cleaner is allowed.",
            Visibility = "hasRight('admin')",
            ServiceRestartDependencies = new[] { "ValteMexAdministration" })]
        public bool AllowTempClean { get; internal set; }

        [Setting(Default = "03:15:00", Description = "Time when daily SWA temporary files cleaner will run - 24H time format in UTC",
            Visibility = "hasRight('admin')",
            ServiceRestartDependencies = new[] {"ValteMexAdministration"})]
        public TimeSpan TempCleanTimeUtc { get; internal set; }

        /// <summary>
        /// At most five pollers download from the main server at the same time by default.
        /// </summary>
        [Setting(Default = 5, Description = "Limit count of pollers that are able to download files from main at the same time.",
            Visibility = "hasRight('admin')",
            ServiceRestartDependencies = new[] {"ValteMexAdministration"})]
        public int SimultaneousDownloadsLimit { get; internal set; }

        [Setting(Default = "false", Description = "Participate in the Release Candidate Program", Visibility = "hasRight('admin')",
            ServiceRestartDependencies = new[] { "ValteMexAdministration" })]
        public bool RcStage { get; internal set; }

        /// <summary>
        /// Measured in minutes; the default locks an account for 15 minutes, and 0 means it stays
        /// locked.
        /// </summary>
        [Setting(Default = 15, Description = "The duration (in minutes) of account locking due to invalid login attempts. Value 0 will lock out an account infinitely.")]
        public int AccountLockoutDuration { get; internal set; }

        /// <summary>
        /// Declared as short, unlike the int duration; 0 disables lockout and the default allows 10
        /// invalid attempts.
        /// </summary>
        [Setting(Default = 10, Description = "The number of invalid login attempts that are allowed before an account is locked out. Value 0 means that an account will be never locked out.")]
        public short AccountLockoutThreshold { get; internal set; }
    }
}
