/*
 * Loads XML-serialized configuration objects from files found anywhere under the application base
 * directory. Both public loaders derive a default file name from the type name, call
 * GetConfigFiles to search the base directory and all its subdirectories, and deserialize each
 * file with XmlSerializer. GetSuiteConfig reads a single object and reports any failure as null.
 * GetPluginsConfig reads every matching file into a list, skipping files it cannot read and
 * configurations whose name was already seen. Errors are logged through the shared static log and
 * never thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using ValteMex.Logging;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed")]
    public static class ConfigHelper
    {
        private static readonly Log log = new Log();

        public static T GetSuiteConfig<T>(string filename = null) where T : class
        {
            Type configType = typeof(T);
            try
            {
                // With no name given, a type named SuiteConfig reads SuiteConfig.xml; the name is
                // passed to GetFiles as a search pattern, so it may also contain wildcards.
                filename = filename ?? $"{configType.Name}.xml";
                if (GetConfigFiles(GetDefaultPluginPath(), filename, out FileInfo[] files))
                {
                    XmlSerializer reader = new XmlSerializer(configType);
                    // Only the first file returned is read; when several match, which one wins
                    // depends on the order GetFiles returns them in.
                    using (XmlReader file = XmlReader.Create(files.First().FullName))
                    {
                        return (T)reader.Deserialize(file);
                    }
                }
                log.Error($"File {filename} for {configType.FullName} config isn't found.");
            }
            catch (Exception ex)
            {
                log.Error($"Failed load {configType.FullName} config from file {filename}.", ex);
            }
            // Reached both when no file matches and when the search or the deserialization throws.
            return null;
        }

        public static IList<T> GetPluginsConfig<T>(string filename = null)
            where T : PluginDiagnosticConfig
        {
            List<T> configs = new List<T>();
            Type configType = typeof(T);
            filename = filename ?? $"{configType.Name}.xml";
            log.Info($"Loading plugin configuration of type {configType.FullName} from {filename}.");

            if (!GetConfigFiles(GetDefaultPluginPath(), filename, out FileInfo[] files))
            {
                log.Warn($"No plugin configuration of type {configType.FullName} found.");
                return configs;
            }

            // Each file gets its own try block, so one malformed file is logged and skipped
            // without stopping the rest.
            foreach (FileInfo file in files)
            {
                try
                {
                    XmlSerializer reader = new XmlSerializer(configType);
                    using (XmlReader xmlreader = XmlReader.Create(file.FullName))
                    {
                        T config = (T)reader.Deserialize(xmlreader);
                        // Names are compared with case-sensitive string equality, and the first
                        // file read for a name is kept; later files with that name are only
                        // logged.
                        if (configs.All(o => o.Name != config.Name))
                        {
                            configs.Add(config);
                        }
                        else
                        {
                            log.Warn($"Duplicate plugin {config.Name} configuration found in file {file.FullName}.");
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Error($"Error reading plugin configuration from {file.FullName}.", ex);
                }
            }
            log.Info($"Loaded {configs.Count} plugin configurations of type {configType}");
            return configs;
        }

        private static bool GetConfigFiles(string path, string filename, out FileInfo[] files)
        {
            // On a failed search files stays null, so callers must check the return value before
            // touching it.
            files = null;
            try
            {
                // Matches the pattern in path and in every subdirectory; a missing directory or an
                // access error ends up in the catch.
                files = new DirectoryInfo(path).GetFiles(filename, SearchOption.AllDirectories);
                return files.Length != 0;
            }
            catch (Exception ex)
            {
                log.Error($"Can't get list of configuration files {filename} from path {path}", ex);
                return false;
            }
        }

        private static string GetDefaultPluginPath() { return AppDomain.CurrentDomain.BaseDirectory; }
    }
}
