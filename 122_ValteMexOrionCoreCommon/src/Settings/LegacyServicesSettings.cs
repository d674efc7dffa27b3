/*
 * Settings singleton with two flags that disable legacy services. Each flag defaults to false,
 * cannot be overridden per server and is tied to a service restart. Instance calls the replaceable
 * Factory delegate, which by default returns one lazily created object.
 */
using System;
using ValteMex.Settings;

namespace ValteMex.Orion.Core.Common.Settings
{
    public sealed class LegacyServicesSettings : SettingsBase, ILegacyServicesSettings
    {
        private static readonly Lazy<ILegacyServicesSettings> instance =
            new Lazy<ILegacyServicesSettings>(() => new LegacyServicesSettings());

        private LegacyServicesSettings() { }

        public static ILegacyServicesSettings Instance => Factory();

        [Setting(Default = false,
            AllowServerOverride = false,
            ServiceRestartDependencies = new string[] { "ValteMexSyslogService" },
            Visibility = "showAll")]
        public bool LegacySysLogServiceDisabled { get; internal set; }

        [Setting(Default = false,
            AllowServerOverride = false,
            ServiceRestartDependencies = new string[] { "ValteMexTrapService" },
            Visibility = "showAll")]
        public bool LegacyTrapServiceDisabled { get; internal set; }

        /// <summary>
        /// Assigning another delegate here changes what Instance returns for every later caller.
        /// </summary>
        public static Func<ILegacyServicesSettings> Factory = () => instance.Value;
    }
}
