/*
 * Defines the connection retry timings that the settings framework reads, and exposes them through
 * one lazily created instance. Each property carries its description and a default in TimeSpan
 * text form. Read as hours:minutes:seconds, the defaults are two and a half minutes, five minutes
 * and ten seconds.
 */
using System;
using ValteMex.Settings;

namespace ValteMex.Orion.ServiceDirectory
{
    /// <summary>
    /// Connection retry settings for client proxies under the "ValteMex.ServiceProxy" group.
    /// </summary>
    [SettingGroup("ValteMex.ServiceProxy")]
    internal class ServiceProxySettings : SettingsBase
    {
        /// <summary>
        /// Created on the first read of Instance; the default Lazy mode lets only one thread run
        /// the constructor.
        /// </summary>
        private static readonly Lazy<ServiceProxySettings> _instance = new Lazy<ServiceProxySettings>(() => new ServiceProxySettings());

        /// <summary>
        /// Gets the ServiceProxySettings singleton instance.
        /// </summary>
        public static ServiceProxySettings Instance => _instance.Value;

        /// <summary>
        /// ServiceDirectoryQuery copies this value into each new query, and
        /// ServiceProxyFactorySettings reads it on every access.
        /// </summary>
        [Setting(Description = "Time that client proxy objects keep trying to connect to services by default.",
            Default = "00:02:30")]
        public TimeSpan DefaultConnectionRetryTimeout { get; set; }

        [Setting(Description = "Maximum time that client proxy objects keep trying to connect to services in the system.",
            Default = "00:05:00")]
        public TimeSpan MaximumConnectionRetryTimeout { get; set; }

        [Setting(Description = "Delay between attempts to connect to services.",
            Default = "00:00:10")]
        public TimeSpan DefaultConnectionRetryAttemptDelay { get; set; }
    }
}
