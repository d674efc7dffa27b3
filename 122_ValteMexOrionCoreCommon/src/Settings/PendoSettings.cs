/*
 * Holds three boolean settings, all true by default, none overridable per server, placed under the
 * setting group named in the attribute. Instance goes through the replaceable Factory delegate to
 * a Lazy-created default.
 */
using ValteMex.Settings;
using System;

namespace ValteMex.Orion.Core.Common.Settings
{
    [SettingGroup("ValteMex.Guides")]
    public class PendoSettings : SettingsBase, IPendoSettings
    {
        /// <summary>
        /// Public, unlike the other settings classes here, so code can create its own instances
        /// besides the shared one.
        /// </summary>
        public PendoSettings() { }

        private static readonly Lazy<PendoSettings> instance = new Lazy<PendoSettings>(() => new PendoSettings());

        public static Func<IPendoSettings> Factory = () => instance.Value;

        public static IPendoSettings Instance => Factory();

        [Setting(Default = true, Description = "Notify me when a new version or security updates are available.", AllowServerOverride = false)]
        public bool UpdateGuides { get; internal set; }

        [Setting(Default = true, Description = "Show contextual help when using a feature.", AllowServerOverride = false)]
        public bool FeatureGuides { get; internal set; }

        [Setting(Default = true, Description = "Show a single summary of new release information, new features, reference to help documentation and links to support.", AllowServerOverride = false)]
        public bool ResourceCenterGuide { get; internal set; }
    }
}
