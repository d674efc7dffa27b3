/*
 * Supplies plugin assemblies by loading the files in one directory whose names satisfy the
 * configured predicate. Before loading each file, it checks that file's signature against the
 * executing assembly. The directory is the configured PluginPath, or the executing assembly's own
 * directory when PluginPath is null or empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.Logging;
using ValteMex.Pluggability.Contract;
using ValteMex.Pluggability.Interfaces;
using ValteMex.Pluggability.IoC;

namespace ValteMex.Pluggability
{
    public class FileSourcedPluginManager: PluginManager, IPluginFileSourcedManager
    {
        public FileSourcedPluginManager(IFileSourcedPluginInfo fileSourcedPluginInfo) : base(DeterminePathToPlugins(fileSourcedPluginInfo))
        {
            PathToPlugins = DeterminePathToPlugins(fileSourcedPluginInfo);
            // The predicate wraps PluginNameMatch and receives the bare file name, not the full
            // path.
            pluginNameMatch = new Predicate<string>(fileSourcedPluginInfo.PluginNameMatch);
        }

        public string PathToPlugins { get; }
        private readonly Predicate<string> pluginNameMatch;

        internal static string DeterminePathToPlugins(IFileSourcedPluginInfo fileSourcedPluginInfo)
        {
            if (!string.IsNullOrEmpty(fileSourcedPluginInfo.PluginPath)) return fileSourcedPluginInfo.PluginPath;
            return System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        public override IEnumerable<Assembly> PluginAssemblies => GetPluginAssemblies(PathToPlugins, pluginNameMatch);

        internal static IEnumerable<Assembly> GetPluginAssemblies(string pathToPlugins, Predicate<string> pluginNameMatch)
        {
            // Only files directly in the directory are listed. The sequence is lazy, so each file
            // is checked and loaded as enumeration reaches it, and a failed signature check throws
            // and ends the enumeration.
            var libFile = System.IO.Directory.GetFiles(pathToPlugins).Where(fullPath => pluginNameMatch(System.IO.Path.GetFileName(fullPath)));
            foreach (var file in libFile)
            {
                PlugInValidationHelper.CheckSignature(Assembly.GetExecutingAssembly().Location, file);
                var assembli = Assembly.LoadFrom(file);
                yield return assembli;
            }
        }
    }
}
