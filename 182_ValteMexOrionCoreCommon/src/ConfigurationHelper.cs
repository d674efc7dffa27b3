/*
 * Opens configuration files for the ConfigurationExtension readers. EnsureSectionInFile writes a
 * typed section into any file, seeding it from the running application's config when that config
 * defines the section. GetCallingAssemblyConfiguration opens the config of whichever assembly
 * calls it. The static GetBool, GetString and GetInt reopen the application config on every call
 * and read appSettings through the extension methods. A generic element collection backs typed
 * configuration lists.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.Runtime.CompilerServices;

using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common
{
    public class ConfigurationHelper
    {
        private static readonly Log _log = new Log();

        /// <summary>
        /// Creates T instances while configuration is read and keys each element by its ToString
        /// result, so two elements with the same text share one key.
        /// </summary>
        [ConfigurationCollection(typeof (ConfigurationElement))]
        public class GenericElementCollection<T> : ConfigurationElementCollection
            where T : ConfigurationElement, new()
        {
            protected override ConfigurationElement CreateNewElement()
            {
                return new T();
            }

            protected override object GetElementKey(ConfigurationElement element)
            {
                return ((T) element).ToString();
            }

            public T this[int idx]
            {
                get { return (T) BaseGet(idx); }
            }

            public void Clear()
            {
                BaseClear();
            }

            public void Add(T element)
            {
                BaseAdd(element);
            }

            public void Remove(object key)
            {
                BaseRemove(key);
            }
        }

        /// <summary>
        /// Returns the named section from filename, creating it when the file lacks it or holds it
        /// under another type. The file is saved on every call because ForceSave is set.
        /// </summary>
        public static T EnsureSectionInFile<T>(string sectionname, string filename)
            where T : ConfigurationSection, new()
        {
            if (sectionname == null) throw new ArgumentNullException("sectionname");
            if (filename == null) throw new ArgumentNullException("filename");

            var configuration = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = filename }, ConfigurationUserLevel.None);

            var section = configuration.GetSection(sectionname) as T;
            if (section == null)
            {
                // An entry of the wrong type is removed first, because Sections.Add rejects a name
                // that is already present.
                if (configuration.Sections[sectionname] != null)
                    configuration.Sections.Remove(sectionname);

                //create it manually
                section = new T();

                //set section definition in app.config from code so this change is persisted
                var definedSectionConfiguration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                // Copies the raw XML from the application's own config, so the new section starts
                // with those values rather than defaults.
                var definedSection = definedSectionConfiguration.GetSection(sectionname) as T;
                if (definedSection != null)
                {
                    string rawXml = definedSection.SectionInformation.GetRawXml();
                    section.SectionInformation.SetRawXml(rawXml);
                }

                // The type is written as "FullName, AssemblyName" so the saved file names the
                // class to load for this section.
                section.SectionInformation.Type = typeof(T).FullName + ", " + typeof(T).Assembly.GetName().Name;
                configuration.Sections.Add(sectionname, section);
            }

            section.SectionInformation.ForceSave = true;
            configuration.Save();
            return section;
        }

        /// <summary>
        /// NoInlining keeps this method as its own stack frame, so GetCallingAssembly returns the
        /// caller's assembly and not the one above it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Configuration.Configuration GetCallingAssemblyConfiguration()
        {
            try
            {
                // CodeBase is a URI; LocalPath turns it into a file path, and OpenExeConfiguration
                // opens that path's ".config" file. On failure the error is logged and the
                // application config is returned instead.
                string assemblyPath = new Uri(Assembly.GetCallingAssembly().CodeBase).LocalPath;
                _log.DebugFormat("Opening config file for assembly path = {0}", assemblyPath);
                return ConfigurationManager.OpenExeConfiguration(assemblyPath);
            }
            catch (Exception ex)
            {
                _log.Error("Error when opening configuration file.", ex);
                return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            }
        }

        public static System.Configuration.Configuration GetAppDomainConfiguration()
        {
            return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        }

        /// <summary>
        /// Each call opens the application config again rather than keeping one instance.
        /// </summary>
        public static bool GetBool(string key, bool defaultValue)
        {
            return GetAppDomainConfiguration().GetBool(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue)
        {
            return GetAppDomainConfiguration().GetString(key, defaultValue);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return GetAppDomainConfiguration().GetInt(key, defaultValue);
        }
    }
}
