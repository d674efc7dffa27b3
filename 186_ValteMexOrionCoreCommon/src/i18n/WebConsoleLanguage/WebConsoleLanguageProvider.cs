/*
 * Chooses the culture for a request thread based on the web console language setting. "auto" asks
 * the first detector plugin, then the default detector, then falls back to the thread's UI
 * culture. "installed" uses LocaleConfiguration's primary locale. Any other value is parsed as a
 * culture name, and an unknown name falls back to LocaleConfiguration.DefaultLocale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ValteMex.Orion.Core.Common.i18n.WebConsoleLanguage
{
    public class WebConsoleLanguageProvider
    {
        private ILanguageSettings settings;

        /// <summary>
        /// Only the first entry that is not an IDefaultDetector is ever asked, so any later plugins
        /// are ignored.
        /// </summary>
        private IEnumerable<IDetectorPlugin> detectors;

        private IDefaultDetector defaultDetector;

        public WebConsoleLanguageProvider(ILanguageSettings settings, IEnumerable<IDetectorPlugin> detectors, IDefaultDetector defaultDetector)
        {
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.defaultDetector = defaultDetector ?? throw new ArgumentNullException(nameof(defaultDetector));
            this.detectors = detectors ?? throw new ArgumentNullException(nameof(detectors));
        }

        public CultureInfo SuggestLocaleForThread(object request)
        {
            try
            {
                // The comparison ignores case, so "Auto" or "AUTO" also selects detection.
                if (string.Equals(settings.WebConsoleLanguage, "auto", StringComparison.OrdinalIgnoreCase))
                {
                    return SuggestDetectorsLocale(request);
                }
                else if (string.Equals(settings.WebConsoleLanguage, "installed", StringComparison.OrdinalIgnoreCase))
                {
                    return SuggestRegistryLocale();
                }
                else
                {
                    return new CultureInfo(settings.WebConsoleLanguage);
                }
            }
            catch (CultureNotFoundException)
            {
                // This catches a CultureNotFoundException thrown from any branch, such as a
                // setting of "xx-bogus".
                return new CultureInfo(LocaleConfiguration.DefaultLocale);
            }
        }

        private CultureInfo SuggestDetectorsLocale(object request)
        {
            // if there is no detector plugin, just use CurrentUICulture
            CultureInfo culture = detectors.FirstOrDefault(plugin => !(plugin is IDefaultDetector))?.SuggestLocaleForThread(request);

            // This branch is reached when no such plugin exists or the plugin returned null.
            if (culture == null)
            {
                culture = defaultDetector.SuggestLocaleForThread(request) ?? System.Threading.Thread.CurrentThread.CurrentUICulture;
            }

            return culture;
        }

        private CultureInfo SuggestRegistryLocale()
        {
            var currLocale = System.Threading.Thread.CurrentThread.CurrentUICulture;
            var installedLocale = LocaleConfiguration.PrimaryLocale;

            // For example, an installed "de-DE" with a thread culture of "en-US" returns
            // GetNonNeutralLocale("de-DE"). Names that match ignoring case keep the thread culture
            // as it is.
            if (!installedLocale.Equals(currLocale.Name, StringComparison.OrdinalIgnoreCase))
            {
                return LocaleConfiguration.GetNonNeutralLocale(installedLocale);
            }
            else
            {
                return currLocale;
            }
        }
    }
}
