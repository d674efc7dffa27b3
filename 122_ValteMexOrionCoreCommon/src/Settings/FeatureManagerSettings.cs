/*
 * Groups five timeout and cache-duration values with hh:mm:ss defaults: remote initial timeout 15
 * seconds, remote update timeout 1 second, remote cache duration 4 minutes, local update timeout 4
 * seconds and local cache duration 10 minutes. Every one allows server override and lists the same
 * five restart dependencies. Unlike most of these settings classes there is no Factory delegate,
 * so Instance always returns the one Lazy-created object.
 */
using System;
using ValteMex.Settings;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.Core.Common.Settings
{
    public class FeatureManagerSettings : SettingsBase
    {
        private FeatureManagerSettings() { }
        private static readonly Lazy<FeatureManagerSettings> instance = new Lazy<FeatureManagerSettings>(() => new FeatureManagerSettings());

        public static FeatureManagerSettings Instance => instance.Value;

        [Setting(Default = "00:00:15", AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "SWCollectorService", "OrionModuleEngine", "SWInfoServiceSvcV3", "ValteMexSyslogService", "ValteMexTrapService" })]
        public TimeSpan RemoteInitialTimeout { get; internal set; }

        [Setting(Default = "00:00:01", AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "SWCollectorService", "OrionModuleEngine", "SWInfoServiceSvcV3", "ValteMexSyslogService", "ValteMexTrapService" })]
        public TimeSpan RemoteUpdateTimeout { get; internal set; }

        [Setting(Default = "00:04:00", AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "SWCollectorService", "OrionModuleEngine", "SWInfoServiceSvcV3", "ValteMexSyslogService", "ValteMexTrapService" })]
        public TimeSpan RemoteCacheDuration { get; internal set; }

        [Setting(Default = "00:00:04", AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "SWCollectorService", "OrionModuleEngine", "SWInfoServiceSvcV3", "ValteMexSyslogService", "ValteMexTrapService" })]
        public TimeSpan LocalUpdateTimeout { get; internal set; }

        [Setting(Default = "00:10:00", AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "SWCollectorService", "OrionModuleEngine", "SWInfoServiceSvcV3", "ValteMexSyslogService", "ValteMexTrapService" })]
        public TimeSpan LocalCacheDuration { get; internal set; }
    }
}
