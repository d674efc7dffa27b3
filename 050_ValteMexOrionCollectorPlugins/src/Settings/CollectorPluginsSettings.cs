/*
 * Holds the collector plugin settings of the ValteMex.Collector.Plugins setting group and exposes
 * them through one lazily created instance.
 */
using ValteMex.Settings;
using System;

namespace ValteMex.Orion.Collector.Plugins.Settings
{
    [SettingGroup("ValteMex.Collector.Plugins")]
    public class CollectorPluginsSettings : SettingsBase
    {
        private CollectorPluginsSettings()
        {}

        public static CollectorPluginsSettings Instance
        {
            get { return _Instance.Value; }
        }

        /// <summary>
        /// Defaults to false, cannot be overridden per server, and a change takes effect only after
        /// the listed service restarts.
        /// </summary>
        [Setting(
           ServiceRestartDependencies = new string[] { "SWCollectorService" },
           AllowServerOverride = false,
           Default = false,
           Description = "If set to true then RowUpdateStrategy will be used for every database update via BulkupdateDAL")]
        public bool BulkUpdateForceRowUpdateStrategy { get; internal set; }

        /// <summary>
        /// Lazy in its default mode creates the instance once, even when several threads read
        /// Instance at the same time.
        /// </summary>
        private static readonly Lazy<CollectorPluginsSettings> _Instance = new Lazy<CollectorPluginsSettings>(() => new CollectorPluginsSettings());
    }
}
