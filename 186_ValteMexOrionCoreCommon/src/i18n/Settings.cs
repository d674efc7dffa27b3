using System;
using System.Linq;

using ValteMex.Orion.Core.Common.i18n.WebConsoleLanguage;
using ValteMex.Settings;


namespace ValteMex.Orion.Core.Common.i18n
{
    /// <summary>
    /// Settings group Orion.Web
    /// </summary>
    [SettingGroup("Orion.Web")]
    public class Settings : SettingsBase, ILanguageSettings
    {
        /// <summary>
        /// Besides culture names, the setting accepts "auto" (detect per request) and "installed"
        /// (use localization if possible).
        /// </summary>
        public const string AutoDetectLanguage = "auto";             // auto-detect per request
        public const string InstalledLanguage = "installed";         // use localization if possible
        private const string WebServiceDependency = "Web Service";

        /// <summary>
        /// Lazy&lt;T&gt; defaults to thread-safe creation, so all callers share one instance.
        /// </summary>
        private static readonly Lazy<Settings> instance = new Lazy<Settings>(() => new Settings());

        #region instance
        /// <summary>
        /// Gets the shared settings instance.
        /// </summary>
        public static Settings Instance
        {
            get
            {
                return instance.Value;
            }
        }
        #endregion

        /// <summary>
        /// Private constructor to prevent consumers from accidentally creating instances of
        /// this class.
        /// </summary>
        private Settings()
        {
        }

        /// <summary>
        /// Force a web-console language by CultureInfo.Name.
        /// 
        /// Default: "auto" for auto detection, see SuggestSupportedLocaleForThread in LocaleConfiguration
        /// </summary>
        [Setting(Default = "auto", ServiceRestartDependencies = new string[] { WebServiceDependency, }, Description = "The web console language override. Use CultureInfo codes ('en-Us', 'ja-JP', ...) or 'installed', 'auto' for browser detect.")]
        public string WebConsoleLanguage
        {
            get;
            set;
        }
    }
}
