/*
 * Exposes one entity monitor setting, a refresh interval with a two-minute default that allows
 * server override. A single lazily created instance is returned through the replaceable Factory
 * delegate. The description is given by a separate Description attribute rather than inside
 * Setting.
 */
using ValteMex.Settings;
using System;
using System.ComponentModel;

namespace ValteMex.Orion.Core.Common.Settings
{
    public class EntityMonitorSettings : SettingsBase
    {
        private EntityMonitorSettings() { }
        private static readonly Lazy<EntityMonitorSettings> instance = new Lazy<EntityMonitorSettings>(() => new EntityMonitorSettings());

        public static Func<EntityMonitorSettings> Factory = () => instance.Value;

        public static EntityMonitorSettings Instance => Factory();

        [Setting(Default="00:02:00", AllowServerOverride = true,
           ServiceRestartDependencies = new string[] { "OrionModuleEngine" })]
        [Description("Interval of Entity monitor refresh by direct query to SWIS.")]
        public TimeSpan RefreshInterval { get; internal set; }
    }
}
