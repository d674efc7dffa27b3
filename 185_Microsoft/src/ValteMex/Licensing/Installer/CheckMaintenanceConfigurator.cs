/*
 * Picks the UI culture for the maintenance dialog and caches it on one shared instance.
 * SuggestUILocale reads a stored locale string through the registry provider. If nothing is
 * stored, it uses the current thread UI culture instead. That string is prefix-matched against the
 * culture names the locales provider finds in the assembly's embedded resources, and "en" is the
 * fallback when nothing matches. The providers can be swapped through the properties, but the
 * result is cached, so a swap only has an effect before the first call or after Reset.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace ValteMex.Licensing.Installer
{
    public sealed class CheckMaintenanceConfigurator
    {
        private const string EnUsLocale = "en";
        private const string OrionRegistryPath = @"Software\ValteMex\Orion\Core";
        private const string OrionLocalePrimaryKey = @"LocalePrimary";

        /// <summary>
        /// Built by the static initializer; the constructor is private, so this object and the ones
        /// made by Reset are the only instances.
        /// </summary>
        private static CheckMaintenanceConfigurator _instance = new CheckMaintenanceConfigurator();

        private string _installPath;
        /// <summary>
        /// Null until the first SuggestUILocale call, then returned unchanged for the life of this
        /// instance.
        /// </summary>
        private CultureInfo _sugestedLocale;

        private IRegistryValueProvider _registryValueProvider;
        private IInstalledLocalesProvider _installedLocalesProvider;

        private CheckMaintenanceConfigurator()
        {
            _registryValueProvider = new RegistryValueProvider();
            _installedLocalesProvider = new InstalledLocalesProvider();
        }

        #region Properties
        public IRegistryValueProvider RegistryValueProvider
        {
            get { return _registryValueProvider; }
            // Rejecting null lets SuggestUILocale call the provider without its own null check.
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException("Value cannot be null");
                }

                _registryValueProvider = value;
            }
        }

        public IInstalledLocalesProvider InstalledLocalesProvider
        {
            get { return _installedLocalesProvider; }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException("Value cannot be null");
                }

                _installedLocalesProvider = value;
            }
        }

        public string InstallPath
        {
            get
            {
                // Computed only once; caching an empty string rather than null when the base
                // directory is missing keeps it from being looked up again.
                if (_installPath == null)
                {
                    var baseDir = AppDomain.CurrentDomain.BaseDirectory;
                    _installPath = Directory.Exists(baseDir) ? baseDir : string.Empty;
                }
                return _installPath;
            }
        }
        #endregion

        public static CheckMaintenanceConfigurator Instance
        {
            get { return _instance; }
        }

        public CultureInfo SuggestUILocale()
        {
            string locale = "";
            if (_sugestedLocale != null)
            {
                return _sugestedLocale;
            }

            var installStr = RegistryValueProvider.GetValue(OrionRegistryPath, OrionLocalePrimaryKey) ?? string.Empty;

            if (string.IsNullOrEmpty(installStr))
            {
                var locales = InstalledLocalesProvider.GetLocalesInExecutable();
                var currCulture = Thread.CurrentThread.CurrentUICulture.ToString();
                foreach (var possibleLocale in locales)
                {
                    // The first prefix hit in list order wins; for example, a UI culture of
                    // "de-AT" matches an embedded "de" and yields the neutral culture "de".
                    if (currCulture.StartsWith(possibleLocale, StringComparison.OrdinalIgnoreCase))
                    {
                        locale = possibleLocale;
                        break;
                    }
                }

                _sugestedLocale = !string.IsNullOrEmpty(locale) ? new CultureInfo(locale) : new CultureInfo(EnUsLocale);
                return _sugestedLocale;
            }

            // A stored value beginning with "en", such as "en-US", goes straight to the neutral
            // "en" culture without reading the embedded locales.
            if (installStr.StartsWith(EnUsLocale, StringComparison.OrdinalIgnoreCase))
            {
                _sugestedLocale = new CultureInfo(EnUsLocale);
                return _sugestedLocale;
            }

            IEnumerable<string> installedLocales = InstalledLocalesProvider.GetLocalesInExecutable();
            foreach (var possibleLocale in installedLocales)
            {
                if (installStr.StartsWith(possibleLocale, StringComparison.OrdinalIgnoreCase))
                {
                    locale = possibleLocale;
                    break;
                }
            }

            _sugestedLocale = !string.IsNullOrEmpty(locale) ? new CultureInfo(locale) : new CultureInfo(EnUsLocale);
            return _sugestedLocale;
        }

        /// <summary>
        /// Replaces the shared instance with a fresh one that has default providers and no cached
        /// culture; references already held to the old instance keep its state.
        /// </summary>
        internal void Reset()
        {
            _instance = new CheckMaintenanceConfigurator();
        }

    }
}
