/*
 * Opens .NET configuration files and keeps typed sections in them. EnsureSectionInFile opens any
 * file through an exe file map and adds a section of type T when it is absent, seeding it with the
 * same section's raw XML from the application's own config. It saves the file on every call.
 * GetCallingAssemblyConfiguration opens the config next to the assembly that called it; on any
 * exception it logs and falls back to the application config from GetAppDomainConfiguration.
 * GenericElementCollection<T> is a reusable configuration collection whose elements are created
 * with new T().
 */
using ValteMex.Logging;
using System;
using System.Configuration;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ValteMex.Orion.Core.Common
{
    public class ConfigurationHelper
    {
        private static readonly Log _log = new Log();
        [ConfigurationCollection(typeof(ConfigurationElement))]
        public class GenericElementCollection<T> : ConfigurationElementCollection
                where T : ConfigurationElement, new()
        {
            protected override ConfigurationElement CreateNewElement()
            {
                return new T();
            }

            protected override object GetElementKey(ConfigurationElement element)
            {
                // An element's key is its ToString result, so two elements whose ToString results
                // are equal share a key.
                T t = (T)element;
                return t.ToString();
            }

            public T this[int idx]
            {
                get { return (T)BaseGet(idx); }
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

        public static T EnsureSectionInFile<T>(string sectionname, string filename) where T : System.Configuration.ConfigurationSection, new()
        {
            if (sectionname == null)
                throw new ArgumentNullException("sectionname");
            if (filename == null)
                throw new ArgumentNullException("filename");
            ExeConfigurationFileMap configFileMap = new ExeConfigurationFileMap();
            configFileMap.ExeConfigFilename = filename;
            Configuration config = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);

            T section = config.GetSection(sectionname) as T;
            if (section == null)
            {
                // GetSection gives null here when the section is absent and also when it exists as
                // another type; in that second case the old declaration is removed so the Add
                // below does not meet a name already in use.
                if (config.Sections[sectionname] != null)
                    config.Sections.Remove(sectionname);
                section = new T();
                var defaultConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                T defaultSection = defaultConfig.GetSection(sectionname) as T;
                if (defaultSection != null)
                {
                    string defaultRawXml = defaultSection.SectionInformation.GetRawXml();
                    section.SectionInformation.SetRawXml(defaultRawXml);
                }
                // The type string is the assembly-qualified short form, for example "Ns.MySection,
                // MyAssembly", and is written into the section declaration.
                section.SectionInformation.Type = typeof(T).FullName + ", " + typeof(T).Assembly.GetName().Name;
                config.Sections.Add(sectionname, section);
            }

            // ForceSave makes Save write the section even when nothing changed, so an existing
            // section is rewritten as well.
            section.SectionInformation.ForceSave = true;
            config.Save();

            return section;
        }

        /// <summary>
        /// NoInlining keeps this method in its own stack frame, so GetCallingAssembly returns the
        /// assembly that called it rather than one further up the stack.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Configuration GetCallingAssemblyConfiguration()
        {
            try
            {
                var callingAssemlby = new Uri(Assembly.GetCallingAssembly().CodeBase).LocalPath;
                _log.DebugFormat("Opening config file for assembly path = {0}", callingAssemlby);
                return ConfigurationManager.OpenExeConfiguration(callingAssemlby);
            }
            catch (Exception ex)
            {
                _log.Error("Error when opening configuration file.", ex);
                
                return GetAppDomainConfiguration();
            }
        }

        public static Configuration GetAppDomainConfiguration()
        {
            return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        }
    }
}
