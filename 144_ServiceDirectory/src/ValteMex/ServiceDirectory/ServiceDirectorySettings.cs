/*
 * Provides the directory's settings as one lazily created instance, built thread-safely on first
 * access. The private constructor leaves Instance as the only way to obtain it.
 */
using System;
using System.Threading;
using ValteMex.Settings;

namespace ValteMex.ServiceDirectory
{
    [SettingGroup("ValteMex.ServiceDirectory")]
    public class ServiceDirectorySettings : SettingsBase, IServiceDirectorySettings
    {
        public static ServiceDirectorySettings Instance => _instance.Value;
        private static readonly Lazy<ServiceDirectorySettings> _instance = new Lazy<ServiceDirectorySettings>(() => new ServiceDirectorySettings(), LazyThreadSafetyMode.ExecutionAndPublication);

        private ServiceDirectorySettings()
        {
        }

        /// <summary>
        /// The Default string is a TimeSpan of five seconds, and the attribute allows each server
        /// to override it.
        /// </summary>
        [Setting(Description = "Delay in updating local cache when a notification about any changes in Service Directory comes.", Default = "00:00:05", AllowServerOverride = true)]
        public TimeSpan CacheUpdateDelay { get; set; }
    }
}
