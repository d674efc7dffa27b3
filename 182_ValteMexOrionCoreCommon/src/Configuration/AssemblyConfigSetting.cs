/*
 * Builds a layered application-settings lookup for an assembly and offers a typed read helper over
 * it. AssemblyOverrideFileImpl loads up to four sources and wraps them in ConfigDaisyChain, which
 * asks them in a fixed order and returns the first non-null answer. The sources are an optional
 * per-assembly override file, the assembly's own .config, the ASP.NET web.config when hosted, and
 * the AppDomain's configuration file. ConfigFromFolder reads a standard appSettings section and
 * ConfigFromOverride reads an OverrideAppSettingSection; each reports the file it came from as its
 * location. A source that fails to load is logged or swallowed and left out of the chain, so a
 * missing file gives a provider with fewer sources rather than an error.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.ServiceModel.Configuration;
using System.Web.Configuration;
using System.Web.Hosting;
using ValteMex.Internationalization.Annotations;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common.Configuration
{
    public static class AssemblyConfigSetting
    {
        /// <summary>
        /// Shared by both nested source classes to log config files that could not be opened.
        /// </summary>
        private static readonly Log _log = new Log();

        /// <summary>
        /// Like AssemblyConfigFile with "AssemblyName.dll.config".
        /// Because dlls may reside in subfolders we need to locate appsetting to the main assembly path
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [NotNull]
        public static IAppSettingProvider AssemblyConfigFile()
        {
            // NoInlining keeps this method as its own stack frame, so GetCallingAssembly names the
            // assembly that called AssemblyConfigFile rather than the caller's caller; override
            // lookup is off here.
            return AssemblyOverrideFileImpl(Assembly.GetCallingAssembly(), null, false);
        }

        /// <summary>
        /// Like AssemblyConfigFile with "AssemblyName.dll.config".
        /// Because dlls may reside in subfolders we need to locate appsetting to the main assembly path
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [NotNull]
        public static IAppSettingProvider AssemblyConfigFile(Assembly ass)
        {
            // A null assembly falls back to the caller's assembly; GetCallingAssembly is evaluated
            // in this frame, which is why NoInlining matters here too.
            return AssemblyOverrideFileImpl(ass ?? Assembly.GetCallingAssembly(), null, false);
        }

        /// <summary>
        /// Identical to AssemblyConfigFile with additional check for override settings,
        /// which reside outside of the ValteMex directory.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [NotNull]
        public static IAppSettingProvider AssemblyOverrideFile()
        {
            // Same as AssemblyConfigFile() but passes true, so the override file is consulted
            // before every other source.
            return AssemblyOverrideFileImpl(Assembly.GetCallingAssembly(), null, true);
        }

        /// <summary>
        /// Identical to AssemblyConfigFile with additional check for override settings,
        /// which reside outside of the ValteMex directory.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [NotNull]
        public static IAppSettingProvider AssemblyOverrideFile(Assembly ass)
        {
            return AssemblyOverrideFileImpl(ass ?? Assembly.GetCallingAssembly(), null, true);
        }

        /// <summary>
        /// Core builder behind all four public entry points. overridePathFn maps an assembly's
        /// simple name to an override file path, and a null function uses the CommonApplicationData
        /// path from OverrideAppSettingSection. The resulting chain asks the override file first,
        /// then the DLL's own .config, web.config and the process configuration file, so a key in
        /// the override file hides the same key everywhere else.
        /// </summary>
        [NotNull]
        internal static IAppSettingProvider AssemblyOverrideFileImpl(Assembly ass, Func<string, string> overridePathFn, bool includeOverride)
        {
            overridePathFn = overridePathFn ?? OverrideAppSettingSection.GetPersistentConfigFile;

            // Location is the loaded file's path, e.g. C:\App\bin\Foo.dll gives
            // C:\App\bin\Foo.dll.config.
            var assName = $"{ass.Location}.config";

            // The override source is keyed by the simple name, not the file name: assembly Foo
            // gives sw.override.Foo.config with the default path function.
            var config2 = includeOverride ? ConfigFromOverride.GetOverrideSettings(ass.GetName().Name, overridePathFn) : null;
            var config0 = ConfigFromFolder.GetDllSettings(assName);
            // Falls back to the CodeBase path when the Location-based load gave null or no file
            // exists at that path; CodeBase is the URI the assembly was loaded from, turned into a
            // local path here.
            if (config0 == null || !System.IO.File.Exists(assName))
            {
                config0 = ConfigFromFolder.GetDllSettings(new Uri(ass.CodeBase).LocalPath + ".config");
            }
            // Null unless running under ASP.NET hosting.
            var config1 = ConfigFromFolder.GetWebSettings();
            // Queried last, so assembly-specific files win over the host process's own
            // configuration.
            var config3 = ConfigFromFolder.GetDllSettings(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            // The chain constructor drops nulls, so sources that failed to load are simply
            // skipped.
            var configsInOrder = new ConfigDaisyChain(config2, config0, config1, config3);
            return configsInOrder;
        }

        /// <summary>
        /// Reads name through the provider and converts the string to T with Convert.ChangeType. A
        /// null provider, null name, missing key or failed conversion all return defValue, so bad
        /// or missing data yields the default instead of an exception.
        /// </summary>
        public static T Setting<T>(this IAppSettingProvider provider, string name, T defValue)
        {
            if (provider == null || name == null)
                return defValue;
            var ret = provider.GetSetting(name);
            if (ret == null)
                return defValue;
            try
            {
                // Example: "42" with T=int gives 42 and "true" with T=bool gives true, but "abc"
                // with T=int makes ChangeType throw, and the catch falls through to defValue.
                return (T)Convert.ChangeType(ret, typeof(T));
            }
            catch (Exception) // swallow and return defValue
            {
            }
            return defValue;
        }

        /// <summary>
        /// Provider over a standard appSettings section loaded from one .config file or from
        /// web.config; a null section is allowed and makes every lookup return null.
        /// </summary>
        class ConfigFromFolder : IAppSettingProvider
        {
            private ConfigFromFolder(AppSettingsSection section)
            {
                _section = section;
            }

            public string GetSetting(string name)
            {
                if (_section == null)
                    return null;
                var settings = _section.Settings;
                if (settings == null)
                    return null;
                // The KeyValueConfigurationCollection indexer returns null for an absent key, so
                // missing keys end as null rather than throwing.
                var elem = settings[name];
                if (elem == null)
                    return null;
                return elem.Value;
            }

            public AppSettingAndLocation GetSettingAndLocation(string name)
            {
                var value = GetSetting(name);
                if (value == null)
                    return null;
                return new AppSettingAndLocation(value, GetRecommendedUserModificationPath());
            }

            public string GetRecommendedUserModificationPath()
            {
                // ElementInformation.Source is the file the section was read from, reported as the
                // place users should edit.
                return _section?.ElementInformation?.Source;
            }

            /// <summary>
            /// Opens path as if it were an executable's config file, which lets a DLL carry its own
            /// config. Any exception is logged and gives null, which the chain skips. A section
            /// that is not an AppSettingsSection gives a provider whose lookups all return null.
            /// </summary>
            public static ConfigFromFolder GetDllSettings(string path)
            {
                // from http://stackoverflow.com/questions/5003345/how-to-create-a-custom-configuration-file-for-dlls
                // Get configuration file.
                try
                {
                    var map = new ExeConfigurationFileMap { ExeConfigFilename = path };
                    var config2 = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None) // get DLL dir
                        .GetSection("appSettings");
                    return new ConfigFromFolder(config2 as AppSettingsSection);
                }
                catch (Exception e)
                {
                    _log.Error($"unable to open assembly config file '{path}' (graceful handling applied).", e);
                }
                return null;
            }

            public static ConfigFromFolder GetWebSettings()
            {
                // Try to retrieve HttpContext.
                try
                {
                    // IsHosted is false outside ASP.NET, where the "~" virtual path has no
                    // meaning.
                    if (!HostingEnvironment.IsHosted)
                        return null;
                    // Try to retrieve from web.config.
                    var cfg = WebConfigurationManager.OpenWebConfiguration("~");
                    // A direct cast, unlike the as-cast in GetDllSettings; any failure here,
                    // including a wrong section type, is swallowed without logging and gives null.
                    var webConfigSection = (AppSettingsSection) cfg.GetSection("appSettings");
                    if (webConfigSection != null)
                        return new ConfigFromFolder(webConfigSection);
                }
                catch (Exception)
                {
                }
                return null;
            }

            /// <summary>
            /// Shared by both providers to list the WCF bindings of one binding type, such as
            /// basicHttpBinding, from the system.serviceModel group of the configuration that owns
            /// section. A null section, a missing group, a type without a collection or any
            /// exception all give an empty sequence.
            /// </summary>
            public static  IEnumerable<IBindingConfigurationElement> GetBindings(ConfigurationSection section, string typeName)
            {
                //Generic BindingCollectionElement collection
                try
                {
                    var serviceModelGroup = ServiceModelSectionGroup.GetSectionGroup(section.CurrentConfiguration);
                    var bindingsCollection = serviceModelGroup?.Bindings[typeName];
                    if (bindingsCollection != null)
                        return bindingsCollection.ConfiguredBindings;
                }
                catch (Exception) // swallow and return Empty
                {
                }

                return Enumerable.Empty<IBindingConfigurationElement>();
            }

            /// <summary>
            /// The null check runs eagerly, before the lazy projection that pairs each binding with
            /// this source's file path.
            /// </summary>
            public IEnumerable<AppBindingAndLocation> GetBindings(string bindingType)
            {
                if (bindingType == null)
                    throw new ArgumentNullException(nameof(bindingType));
                var location = GetRecommendedUserModificationPath();
                return GetBindings(_section, bindingType).Select(
                    element => new AppBindingAndLocation(element, location));
            }

            readonly AppSettingsSection _section;
        }

        /// <summary>
        /// Provider over the override section of a per-assembly override file, placed ahead of
        /// every other source when override lookup is on.
        /// </summary>
        class ConfigFromOverride : IAppSettingProvider
        {
            /// <summary>
            /// We don't need to look for "ConfigurationUserLevel.PerUserRoamingAndLocal" section
            /// </summary>
            readonly OverrideAppSettingSection _section;

            private ConfigFromOverride(OverrideAppSettingSection section)
            {
                _section = section;
            }

            public string GetSetting(string name)
            {
                if (_section == null)
                    return null;
                var settings = _section.Settings;
                if (settings == null)
                    return null;
                // Linear scan in collection order with exact, case-sensitive comparison; the first
                // rule whose Key equals name decides the result.
                foreach (var e in settings.Cast<OverrideAppSettingRule>())
                {
                    if (e.Key != name)
                        continue;
                    // A matching rule without a value returns null at once, so later rules with
                    // the same key are not examined and the chain moves on to the next source.
                    if (e.Value == null)
                        return null;
                    return e.Value;
                }
                return null;
            }

            public AppSettingAndLocation GetSettingAndLocation(string name)
            {
                var value = GetSetting(name);
                if (value == null)
                    return null;
                return new AppSettingAndLocation(value, GetRecommendedUserModificationPath());
            }

            public string GetRecommendedUserModificationPath()
            {
                if (_section == null)
                    return null;

                return _section.ElementInformation.Source;
            }

            /// <summary>
            /// Only a section of type OverrideAppSettingSection produces a provider. A missing
            /// section, a wrong type or any exception gives null, and exceptions are logged with
            /// the path, which is null if the path function itself threw.
            /// </summary>
            public static ConfigFromOverride GetOverrideSettings(string assemblyName, Func<string, string> overridePathFn)
            {
                string path = null;
                // from http://stackoverflow.com/questions/5003345/how-to-create-a-custom-configuration-file-for-dlls
                // Get configuration file.
                try
                {
                    overridePathFn = overridePathFn ?? OverrideAppSettingSection.GetPersistentConfigFile;
                    path = overridePathFn(assemblyName);


                    var map = new ExeConfigurationFileMap { ExeConfigFilename = path };
                    var sect = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None) // get DLL dir
                        .GetSection(OverrideAppSettingSection.SECTION_NAME);
                    // The pattern match rejects both null and a section with that name but another
                    // type.
                    if (sect is OverrideAppSettingSection appset)
                        return new ConfigFromOverride(appset);
                }
                catch (Exception e)
                {
                    _log.Error($"unable to open override config file '{path}' (graceful handling applied).", e);
                }
                return null;
            }

            public IEnumerable<AppBindingAndLocation> GetBindings(string bindingType)
            {
                if (bindingType == null)
                    throw new ArgumentNullException(nameof(bindingType));
                var location = GetRecommendedUserModificationPath();
                return ConfigFromFolder.GetBindings(_section, bindingType).Select(
                    element => new AppBindingAndLocation(element, location));
            }
        }

        /// <summary>
        /// Composite provider that queries its sources in constructor order; single-value lookups
        /// stop at the first non-null result, while bindings are gathered from every source.
        /// </summary>
        class ConfigDaisyChain : IAppSettingProvider
        {
            readonly IAppSettingProvider[] _providers;

            public ConfigDaisyChain(params IAppSettingProvider[] providers)
            {
                _providers = (from x in providers where (x != null) select (x)).ToArray();
            }

            public string GetSetting(string name)
            {
                // Select is lazy, so providers after the first hit are never called; with no hit
                // the result is null.
                return this._providers.Select(provider => provider.GetSetting(name)).FirstOrDefault(ret => ret != null);
            }

            public AppSettingAndLocation GetSettingAndLocation(string name)
            {
                // The location comes from the same source that supplied the value, so an override
                // value reports the override file.
                return this._providers.Select(provider => provider.GetSettingAndLocation(name)).FirstOrDefault(ret => ret != null);
            }

            public string GetRecommendedUserModificationPath()
            {
                return this._providers.Select(provider => provider.GetRecommendedUserModificationPath()).FirstOrDefault(ret => ret != null);
            }

            [NotNull]
            public IEnumerable<AppBindingAndLocation> GetBindings(string typeName)
            {
                // Concatenates bindings from every source in order, duplicates included; ToArray
                // runs each lookup now, so a null typeName throws here when any source exists.
                return this._providers.SelectMany(x => x.GetBindings(typeName)).ToArray();
            }
        }
    }
}
