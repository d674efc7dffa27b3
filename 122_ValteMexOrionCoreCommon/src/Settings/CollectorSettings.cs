/*
 * Holds collector-related values as properties marked with Setting attributes, each carrying a
 * default, a description and the services listed as restart dependencies. The default instance is
 * created once by Lazy. Instance returns whatever the public Factory delegate returns, so
 * assigning Factory changes the object all callers get.
 */
using System;
using ValteMex.Settings;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.Core.Common.Settings
{
    public class CollectorSettings : SettingsBase, ICollectorSettings
    {
        private CollectorSettings() { }
        private static readonly Lazy<ICollectorSettings> instance = new Lazy<ICollectorSettings>(() => new CollectorSettings());

        /// <summary>
        /// Replaceable at run time; Instance calls it on every access rather than caching its
        /// result.
        /// </summary>
        public static Func<ICollectorSettings> Factory = () => instance.Value;

        public static ICollectorSettings Instance => Factory();

        [Setting(Default = 20, Description = "Maximum allowed number of threshold polls interval.",
  ServiceRestartDependencies = new string[] { "OrionModuleEngine", "SWCollectorService" })]
        public int MaxThresholdPollsInterval { get; internal set; }

        /// <summary>
        /// The default "00:05:00" is five minutes in hh:mm:ss form.
        /// </summary>
        [Setting(Default = "00:05:00", Description = "Refresh interval for threshold settings cache.",
  ServiceRestartDependencies = new[] { "SWCollectorService" })]
        public TimeSpan ThresholdSettingsCacheRefreshInterval { get; internal set; }

        [Setting(Default = "00:10:00", Description = "Free ICMP Logging Interval.",
          ServiceRestartDependencies = new[] { "SWCollectorService" })]
        public TimeSpan FreeIcmpNodesLoggingInterval { get; internal set; }
    }
}
