using ValteMex.Settings;
using System;

namespace ValteMex.Orion.Core.Common.Settings
{
    /// <summary>
    /// Exposes a single boolean setting, enabled by default, through a lazily created instance.
    /// </summary>
    public class GtmSettings: SettingsBase
    {
        private GtmSettings() { }

        public static GtmSettings Instance => LazyInstance.Value;
        /// <summary>
        /// Static initialization runs before Instance can be read, so declaring this after the
        /// property is harmless.
        /// </summary>
        private static readonly Lazy<GtmSettings> LazyInstance = new Lazy<GtmSettings>(() => new GtmSettings());

        [Setting(Default = true, Description = "Enable OIP third-party tags")]
        public bool GtmEnabled { get; internal set; }
    }
}
