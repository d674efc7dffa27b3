using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using ValteMex.Logging;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Helpers
{
    /// <summary>
    /// Helper class for retrieving configuration files.
    /// </summary>
    public static class ConfigHelper
    {
        #region Constants

        private static readonly Log log = new Log();

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets an instance of config of specified type. The config is deserialized from a file that belongs to the specified type's Assembly. 
        /// </summary>
        /// <typeparam name="T">Type of config.</typeparam>
        /// <param name="filename">Config file name (the whole file name). If not specified, the name is filled from type T and added with *.xml extension.</param>
        /// <returns>
        /// An instance of config of specified type.
        /// </returns>
        public static T GetSuiteConfig<T>(string filename = null) where T : class
        {
            // Returns null both when no file is found and when reading or deserialising fails.
            // Every error inside the try is logged, not thrown.
            var type = typeof(T);

            try
            {
                if (filename == null)
                {
                    // Example: for T named FooConfig the default file name is "FooConfig.xml".
                    filename = string.Format("{0}.xml", type.Name);
                }

                FileInfo[] files;

                if (GetConfigFiles(GetDefaultPluginPath(), filename, out files))
                {
                    var serializer = new XmlSerializer(type);
                    // When several files under PlugIns match, only the first one is read. GetFiles
                    // does not guarantee any order.
                    using (var reader = XmlReader.Create(files.First().FullName))
                    {
                        return (T)serializer.Deserialize(reader);
                    }
                }
                else
                {
                    log.Error(string.Format("File {1} for {0} config isn't found.", type.FullName, filename));
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Failed load {0} config from file {1}.", type.FullName, filename), ex);
            }

            return default(T);
        }

        /// <summary>
        /// Gets list of plugin configurations of specified type. Configurations are looked up in config files that 
        /// belong to the specified type's Assembly. 
        /// </summary>
        /// <typeparam name="T">Type of plugin config.</typeparam>
        /// <param name="filename">Config file name (the whole file name). If not specified, the name is filled from type T and added with *.xml extension.</param>
        /// <returns>
        /// List of plugin configurations of specified type.
        /// </returns>
        public static IList<T> GetPluginsConfig<T>(string filename = null) where T : PluginDiagnosticConfig
        {
            // Reads every matching file under PlugIns. A file that fails to parse is logged and
            // skipped while the rest still load. The result is never null.
            var result = new List<T>();
            var type = typeof(T);

            if (filename == null)
            {
                filename = string.Format("{0}.xml", type.Name);
            }

            log.Info(string.Format("Loading plugin configuration of type {0} from {1}.", type.FullName, filename));

            FileInfo[] files;
            if (!GetConfigFiles(GetDefaultPluginPath(), filename, out files))
            {
                log.Warn(string.Format("No plugin configuration of type {0} found.", type.FullName, filename));
                // Returns an empty list, not null, when no files are found.
                return result;
            }

            foreach (var configFile in files)
            {
                try
                {
                    var serializer = new XmlSerializer(type);
                    using (var reader = XmlReader.Create(configFile.FullName))
                    {
                        var config = (T)serializer.Deserialize(reader);

                        // Add config if not exists item with the same name
                        if (result.All(o => o.Name != config.Name))
                        {
                            result.Add(config);
                        }
                        else
                        {
                            log.Warn(string.Format("Duplicate plugin {0} configuration found in file {1}.", config.Name, configFile.FullName));
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Error(string.Format("Error reading plugin configuration from {0}.", configFile.FullName), ex);
                }
            }

            log.Info(string.Format("Loaded {0} plugin configurations of type {1}", result.Count, type));

            return result;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the config files.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="filename">The filename.</param>
        /// <param name="files">Found config files.</param>
        /// <returns>If found one ore more config files.</returns>
        private static bool GetConfigFiles(string path, string filename, out FileInfo[] files)
        {
            // Stays null if the search throws. The method returns true only when at least one file
            // matched.
            files = null;

            try
            {
                // The filename is used as a search pattern, so wildcards in it match several
                // names, and every subfolder is searched.
                files = new DirectoryInfo(path).GetFiles(filename, SearchOption.AllDirectories);
                return files.Length > 0;
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Can't get list of configuration files {0} from path {1}", filename, path), ex);
                return false;
            }
        }

        /// <summary>
        /// Gets path to the Plugins folder.
        /// </summary>
        /// <returns>Path to the Plugins folder.</returns>
        private static string GetDefaultPluginPath()
        {
            // Resolved from the AppDomain base directory, not the process working directory.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PlugIns");
        }

        #endregion
    }
}
