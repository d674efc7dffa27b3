/*
 * Builds the list of installer UI languages the user may pick and tracks the chosen one.
 * Candidates come from the resource sets found for the executing assembly. They are then narrowed
 * by the languages declared on features visible for install and by the locale of a previously
 * installed product, all read through the shared root view model. Reading Languages also flags
 * each choice that some selected feature lacks. When the current selection drops out of the list,
 * it picks a new one, whose setter switches TextContent to that culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Win32;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using LogLevel = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel;
using System.Threading;

namespace ValteMex.Orion.Installer.ViewModels
{
    public class LanguageViewModel : NotificationObject
    {
        private readonly RootViewModel root;
        public LanguageViewModel(RootViewModel root)
        {
            this.root = root;
            LaunchHelpCommand = new DelegateCommand(() => { UrlLauncher.LaunchUrl(string.Format("http://www.vendor.example/documentation/kbLoader.aspx?lang={0}&kb=3614", CultureInfo.CurrentUICulture.IetfLanguageTag)); });
        }

        /// <summary>
        /// Recomputed and logged on every read, so the result follows the current feature
        /// selection. Reading it can also replace SelectedLanguage.
        /// </summary>
        public List<Language> Languages
        {
            get
            {
                var languageChoices = new List<Language>();

                // Materialized once because the resource enumeration is lazy and is scanned
                // several times below.
                var languagesSupportedByResource = GetResourceLanguages().ToList();
                root.Model.Engine.Log(LogLevel.Verbose, "Languages in installer: " + string.Join(", ", languagesSupportedByResource.Select(l => l.Culture.TwoLetterISOLanguageName)));

                var selectedFeatures = root.FeatureSelectViewModel.Features.Where(f => f.InstallVisibility == Visibility.Visible).ToList();
                // Union of the languages declared by visible features; features with an empty list
                // add nothing. An empty result means no feature restricts the language, and every
                // check below then lets all resource languages through.
                var languagesSupportedByProduct = selectedFeatures.Where(f => f.SupportedLanguages.Count > 0).SelectMany(f => f.SupportedLanguages).Distinct().ToList();
                root.Model.Engine.Log(LogLevel.Verbose, "Languages of selected features: " + string.Join(", ", languagesSupportedByProduct));
                // Reduced to a two-letter name, for example "fr-FR" becomes "fr", so it can be
                // matched against resource and feature languages.
                var localePrimaryInitialLanguage = root.Model.LocalePrimaryInitial == null
                                                       ? null
                                                       : new CultureInfo(root.Model.LocalePrimaryInitial).TwoLetterISOLanguageName;
                root.Model.Engine.Log(LogLevel.Verbose, "Language for previously installed product: " + localePrimaryInitialLanguage);

                if (localePrimaryInitialLanguage != null)
                {
                    // The earlier locale is dropped only when CoreInstaller.msi is neither
                    // detected as present nor found among related MSI packages.
                    if (!root.Model.DetectedPackages.Any(p => (p.PackageId == "CoreInstaller.msi") && (p.State == PackageState.Present)))
                    {
                        if (!root.Model.DetectedRelatedMsiPackages.Any(p => (p.PackageId == "CoreInstaller.msi")))
                        {
                            root.Model.Engine.Log(LogLevel.Verbose, "Ignoring language for previously installed product because CoreInstaller.msi was not found.");
                            localePrimaryInitialLanguage = null;
                        }
                    }
                }

                // The earlier locale wins only if the installer has resources for it. Example:
                // earlier "fr", resources en/fr/de and features {fr, de} give the single choice
                // fr. Features {de} instead fall through to the filtered list en? no, just de.
                if (!string.IsNullOrEmpty(localePrimaryInitialLanguage) && languagesSupportedByResource.Any(l => l.Culture.TwoLetterISOLanguageName == localePrimaryInitialLanguage))
                {
                    if ((languagesSupportedByProduct.Count == 0) || languagesSupportedByProduct.Contains(localePrimaryInitialLanguage))
                    {
                        languageChoices.Add(languagesSupportedByResource.First(l => l.Culture.TwoLetterISOLanguageName == localePrimaryInitialLanguage));
                        root.Model.Engine.Log(LogLevel.Verbose, "Selected features match previously installed product.  Single language choice: " +
                                                                localePrimaryInitialLanguage);
                    }
                    else
                    {
                        // The earlier locale conflicts with the selected features, so every
                        // resource language the features allow is offered instead.
                        foreach (var languageResource in languagesSupportedByResource)
                        {
                            if ((languagesSupportedByProduct.Count == 0) || languagesSupportedByProduct.Contains(languageResource.Culture.TwoLetterISOLanguageName))
                            {
                                languageChoices.Add(languageResource);
                            }
                        }
                    }

                }
                else
                {
                    // With no usable earlier locale, every resource language allowed by the
                    // features is offered. English is dropped too when the features exclude it.
                    foreach (var languageResource in languagesSupportedByResource)
                    {
                        if ((languagesSupportedByProduct.Count == 0) || languagesSupportedByProduct.Contains(languageResource.Culture.TwoLetterISOLanguageName))
                        {
                            languageChoices.Add(languageResource);
                        }
                    }
                }
                root.Model.Engine.Log(LogLevel.Verbose, "Languages available for selection: " + string.Join(", ", languageChoices.Select(l => l.Culture.TwoLetterISOLanguageName)));

                foreach (Language language in languageChoices)
                {
                    // Local copy used by the lambda below.
                    var l = language;
                    // The warning shows when at least one selected feature lists languages and
                    // omits this one. Example: features {fr, de} and {de} leave de hidden and fr
                    // visible; a feature with an empty list never triggers it.
                    language.NotSupportedByAllSelectedProductsWarningVisibility = selectedFeatures.All(
                        f => (f.SupportedLanguages.Count == 0) || (f.SupportedLanguages.Contains(l.Culture.TwoLetterISOLanguageName)))
                                                                                      ? Visibility.Collapsed
                                                                                      : Visibility.Visible;
                }

                // An existing selection is kept while its two-letter name is still offered.
                // Otherwise the fallback order is the earlier product locale, then the current
                // thread culture, then "en". The selection stays null if none of them is in the
                // list.
                if ((SelectedLanguage == null) ||
                    !languageChoices.Any(l => (l.Culture.TwoLetterISOLanguageName == SelectedLanguage.Culture.TwoLetterISOLanguageName)))
                {
                    SelectedLanguage = languageChoices.FirstOrDefault(l => l.Culture.TwoLetterISOLanguageName == localePrimaryInitialLanguage)
                                       ?? languageChoices.FirstOrDefault(
                                           l => l.Culture.TwoLetterISOLanguageName == Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName)
                                       ?? languageChoices.FirstOrDefault(l => (l.Culture.TwoLetterISOLanguageName == "en"));
                    root.Model.Engine.Log(LogLevel.Verbose, "Updated selected language: " + SelectedLanguage);

                }
                root.Model.Engine.Log(LogLevel.Verbose, "Final language list: " + string.Join(", ", languageChoices.Select(l => l.Culture.TwoLetterISOLanguageName)));

                return languageChoices;
            }
        }

        /// <summary>
        /// Lazily yields English first without checking for it. It then yields every other culture
        /// whose resource set exists for that exact culture, since parent fallback is off.
        /// </summary>
        private static IEnumerable<Language> GetResourceLanguages()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var resourceManager = new ResourceManager("ValteMex.Orion.Installer.TextContent", assembly);

            var englishCulture = CultureInfo.GetCultureInfo("en");
            var defaultLanguage = new Language(resourceManager, englishCulture);
            yield return defaultLanguage;

            foreach (var culture in CultureInfo.GetCultures(CultureTypes.AllCultures))
            {
                if (culture.TwoLetterISOLanguageName == "en")
                    continue;

                // Passing true for createIfNotExists lets the manager load the satellite; passing
                // false for tryParents stops a neutral or invariant set from counting as a match.
                if (resourceManager.GetResourceSet(culture, true, false) != null)
                {
                    yield return new Language(resourceManager, culture);
                }
            }
        }

        /// <summary>
        /// Reads the registry value named "7" under the Language Groups key and returns true only
        /// when it parses to exactly 1.
        /// </summary>
        public static bool IsEastAsianLanguageSupported()
        {
            int regValue;
            // GetValue returns null when the key is missing and the default "0" when the value is
            // missing; both cases, and any unparseable text, end as 0, so the result is false.
            var regData = Registry.GetValue(
                @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Nls\Language Groups",
                "7",
                "0") ?? "0";

            int.TryParse(regData.ToString(), out regValue);

            return regValue == 1;
        }

        private Language _selectedLanguage;
        public Language SelectedLanguage
        {
            get { return _selectedLanguage; }
            // Pushes the culture into TextContent so later resource lookups use it. A null value,
            // or one without a culture, leaves the previous TextContent culture in place.
            set
            {
                _selectedLanguage = value;
                if (value != null && value.Culture != null)
                {
                    TextContent.Culture = value.Culture;
                }
            }
        }

    	public ICommand LaunchHelpCommand { get; private set; }

        /// <summary>
        /// One selectable UI language. Its description comes from the resource string
        /// "InstallerPreferredLanguage" in that same culture. For "ja" when the registry check
        /// fails, it uses fixed English text and shows the East Asian warning instead. That check
        /// reads the registry on each call.
        /// </summary>
        public class Language
        {
            public Language(System.Resources.ResourceManager resourceManager, CultureInfo culture)
            {
                Culture = culture;
                Description = (Culture.TwoLetterISOLanguageName != "ja" || IsEastAsianLanguageSupported()) ?
                                resourceManager.GetString("InstallerPreferredLanguage", Culture) :
                                "Japanese is my preferred language." /* no need for localization as the locale is not available */;
                EastAsianLanguageWarningVisibility = (Culture.TwoLetterISOLanguageName == "ja" && !IsEastAsianLanguageSupported())
                                                         ? Visibility.Visible
                                                         : Visibility.Collapsed;
            }

            public CultureInfo Culture { get; private set; }

            public string Description { get; private set; }

            public string CultureName
            {
                get { return Culture.TextInfo.CultureName; }
            }

            public Visibility EastAsianLanguageWarningVisibility { get; private set; }

            /// <summary>
            /// Set by the Languages getter on each read, not by the constructor.
            /// </summary>
            public Visibility NotSupportedByAllSelectedProductsWarningVisibility { get; set; }

            public override bool Equals(object obj)
            {
                return Equals(obj as Language);
            }

            /// <summary>
            /// Equality reduces to comparing hashes of the two-letter name. So cultures such as
            /// "de" and "de-AT" compare equal, which matches how the list code above compares
            /// languages.
            /// </summary>
            public bool Equals(Language p)
            {
                // If parameter is null, return false.
                if (ReferenceEquals(p, null))
                {
                    return false;
                }

                // Optimization for a common success case.
                if (ReferenceEquals(this, p))
                {
                    return true;
                }

                // If run-time types are not exactly the same, return false.
                if (GetType() != p.GetType())
                {
                    return false;
                }

                // Return true if the language hash codes are equal:
                return GetHashCode() == p.GetHashCode();
            }

            public override int GetHashCode()
            {
                return (Culture.TwoLetterISOLanguageName).GetHashCode();
            }

            /// <summary>
            /// Needed because == would otherwise compare references. A null left side is handled
            /// here, and Equals handles a null right side.
            /// </summary>
            public static bool operator ==(Language lhs, Language rhs)
            {
                // Check for null on left side.
                if (ReferenceEquals(lhs, null))
                {
                    if (ReferenceEquals(rhs, null))
                    {
                        // null == null = true.
                        return true;
                    }

                    // Only the left side is null.
                    return false;
                }
                // Equals handles case of null on right side.
                return lhs.Equals(rhs);
            }

            public static bool operator !=(Language lhs, Language rhs)
            {
                return !(lhs == rhs);
            }
        }
    }
}
