/*
 * Locates the plugin file that describes a module in an install folder and derives a module's
 * license version. GetModuleSeedFile first tries FindBusinessLayer, which scans the *.dll.config
 * files from FilterBusinessLayerConfigFiles for a business layer host element and returns the
 * matching DLL. If that finds nothing, it falls back to a strings DLL. Folder listing goes through
 * a caller-supplied getFilePaths delegate taking a folder and a pattern, while existence checks
 * and XML loads use the file system directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ValteMex.Logging;

namespace ValteMex.Orion.Licensing.Initialization
{
    internal static class ModuleBusinessData
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// Only the names ncm, udt and vnqm, in any case, yield a version, taken from the first
        /// dot-separated part: ("NCM", "7.2.1") gives 7. Any other name, a blank version or a
        /// non-numeric first part such as "x.1" gives null.
        /// </summary>
        public static int? GetModuleLicenseVersion(string licenseName, string moduleVersion)
        {
            if (licenseName == null)
                return null;

            if (String.IsNullOrWhiteSpace(moduleVersion))
                return null;

            int output;
            var parts = moduleVersion.Split('.');

            return new[] {"ncm", "udt", "vnqm"}.Contains(licenseName, StringComparer.OrdinalIgnoreCase)
                && int.TryParse(parts[0], out output)
                    ? output
                    : (int?) null;
        }

        public static string GetModuleSeedFile(string module, string path, Func<string, string, IEnumerable<string>> getFilePaths)
        {
            Log.DebugFormat("GetModuleSeedFile: module(" + module + ") path(" + path + ")");
            
            //don't look for the business layer when getting a strings file
            bool isNta = String.Equals(module, "nta", StringComparison.OrdinalIgnoreCase);
            // The nta module skips the business layer search and goes straight to its strings
            // file.
            if (!isNta)
            {
                Log.DebugFormat("Locating Business Layer");
                var businessLayer = FindBusinessLayer(module, path, getFilePaths);
                if (businessLayer != null)
                {
                    Log.DebugFormat("BusinessLayer plugin found = {0}.", businessLayer);
                    return businessLayer;
                }
            }

            // For "nta" the strings file is looked up as "ValteMex.Netflow.strings.dll".
            if (isNta)
            {
                module = "Netflow";
            }

            Log.DebugFormat("Locating Strings Plugin");
            // For path "plugins" and module "abc" this checks "plugins\ValteMex.abc.strings.dll".
            var stringsFile = Path.Combine(path, "ValteMex." + module + ".strings.dll");
            if (File.Exists(stringsFile))
            {
                Log.DebugFormat("Strings plugin found = {0}.", stringsFile);
                return stringsFile;
            }

            // Neither a BL nor strings file was found
            return null;
        }

        public static string FindBusinessLayer(string module, string path, Func<string, string, IEnumerable<string>> getFilePaths)
        {
            var configCandidates = FilterBusinessLayerConfigFiles(module, path, getFilePaths);

            foreach (var file in configCandidates)
            {
                try
                {
                    Log.DebugFormat("Examining file = '{0}'.", file);

                    XmlDocument doc = new XmlDocument();
                    // A null resolver stops the loader from fetching external entities or DTDs
                    // that the config refers to.
                    doc.XmlResolver = null;
                    doc.Load(file);

                    if (doc.DocumentElement == null)
                    {
                        // Thrown only to land in the catch below, which treats the file as not a
                        // config and moves on.
                        throw new InvalidOperationException("doc.DocumentElement == null");
                    }

                    // Only configs whose root holds a ValteMex.BusinessLayerHost element count.
                    if (doc.DocumentElement.SelectSingleNode("ValteMex.BusinessLayerHost") == null)
                        continue;

                    // Strips the ".config" suffix to get the DLL path, e.g.
                    // "A.BusinessLayer.dll.config" becomes "A.BusinessLayer.dll"; a config without
                    // its DLL is logged and the search continues.
                    var dll = file.Substring(0, file.Length - ".config".Length);
                    if (File.Exists(dll))
                        return dll;
                    Log.Warn("Found orphaned config file '" + file + "' due to missing DLL file.");
                }
                catch (Exception ex)
                {
                    if (Log.IsDebugEnabled)
                        Log.Debug("Unexpected error parsing '" + file + "'. assuming it is not a config file.", ex);
                }
            }

            // The warning is logged only when candidates existed but none qualified; a folder
            // without candidates returns null silently.
            if (configCandidates.Any())
                Log.Warn("Unable to find business host within '" + path + "'.");
            return null;
        }

        public static IReadOnlyList<string> FilterBusinessLayerConfigFiles(
            string moduleName,
            string path,
            Func<string, string, IEnumerable<string>> getFilePaths)
        {
            // OrderByDescending on the flag puts paths containing "BusinessLayer" first while
            // keeping the listed order within each group, since the sort is stable, so
            // FindBusinessLayer checks those paths first.
            var configCandidateFiles = getFilePaths(path, "*.dll.config")
                .Select(x => new {FullName = x, isBusinessLayer = x.IndexOf("BusinessLayer", StringComparison.OrdinalIgnoreCase) > 0})
                .OrderByDescending(x => x.isBusinessLayer)
                .Select(x => x.FullName)
                .ToArray();

            // With a null module name no special case applies and every candidate is returned; the
            // name "orion", in any case, narrows the list to paths containing "Orion.Licensing".
            if (moduleName != null)
            {
                moduleName = moduleName.ToLowerInvariant();

                // Special case for licensing hack
                if (moduleName == "orion")
                {
                    return configCandidateFiles.Where(found => found.IndexOf("Orion.Licensing", StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                }
            }

            return configCandidateFiles;
        }
    }
}
