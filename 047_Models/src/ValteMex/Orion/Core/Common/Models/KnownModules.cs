/*
 * On first use, the static constructor loads every *.SettingInfo.xml file under the install path's
 * Modules\SettingInfo folder into a shared dictionary, keyed by the file name without that suffix.
 * ModuleSettings and Modules read that dictionary through ModuleInFilter, where each set flag
 * requires a matching non-empty field. AddKnownModule writes into the same dictionary, optionally
 * clearing it first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using ValteMex.Logging;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Common.Models
{
    public static class KnownModules
    {
        /// <summary>
        /// Each set flag adds one requirement, so None checks nothing and lets every module
        /// through, while All requires both a data provider name and a title.
        /// </summary>
        [Flags]
        public enum ModuleFilter
        {
            None = 0,
            OrionDataProvider = 1,
            ConfigWizard = 2,
            All = OrionDataProvider | ConfigWizard
        }

        private static Dictionary<string, SettingInfo> _knownModules;
        private static XmlSerializer _settingInfoXmlSerializer;
        private static readonly Log _log;

        /// <summary>
        /// The fields must be assigned before LoadDictionary uses them. A file that fails to load
        /// makes the type initializer throw, so later uses of KnownModules raise
        /// TypeInitializationException.
        /// </summary>
        static KnownModules()
        {
            _knownModules = new Dictionary<string, SettingInfo>();
            _settingInfoXmlSerializer = new XmlSerializer(typeof(SettingInfo));
            _log = new Log();
            LoadDictionary();
        }

        /// <summary>
        /// Creates an IEnumerable of only module SettingInfo objects based on specified filter.
        /// </summary>
        public static IEnumerable<SettingInfo> ModuleSettings(ModuleFilter filter)
        {
			// Filtering is deferred: it runs over the live dictionary each time the result is
			// enumerated, so entries added later appear.
			return _knownModules.
				Where(module => ModuleInFilter(module, filter)).
				Select(pair => pair.Value);
        }

        /// <summary>
        /// Creates a Dictionary of modules based on specified filter.
        /// </summary>
        public static Dictionary<string, SettingInfo> Modules(ModuleFilter filter)
        {
            // Unlike ModuleSettings, this copies the matching entries into a new dictionary at
            // call time.
            return _knownModules.
                Where(module => ModuleInFilter(module, filter)).
                ToDictionary(pair => pair.Key, pair => pair.Value);
        }

        /// <summary>
        /// Example: with OrionDataProvider set and an empty DataProviderName, the method returns
        /// false before Title is checked.
        /// </summary>
        private static bool ModuleInFilter(KeyValuePair<string, SettingInfo> knownModule, ModuleFilter filter)
        {
            if ((filter & ModuleFilter.OrionDataProvider) == ModuleFilter.OrionDataProvider
                && string.IsNullOrEmpty(knownModule.Value.DataProviderName))
            {
                return false;
            }

            if ((filter & ModuleFilter.ConfigWizard) == ModuleFilter.ConfigWizard
                && string.IsNullOrEmpty(knownModule.Value.Title))
            {
                return false;
            }

            return true;
        }


        private static string ModuleSettingInfoPath
        {
            get
            {
                return Path.Combine(OrionConfiguration.InstallPath, @"Modules\SettingInfo");
            }
        }

        private static void LoadDictionary()
        {
            if (Directory.Exists(ModuleSettingInfoPath))
            {
                // The search pattern is matched case-insensitively on Windows, so a file ending
                // ".settinginfo.xml" can be returned. The suffix is therefore located ignoring case.
                var settingFiles = Directory.GetFiles(ModuleSettingInfoPath, "*.SettingInfo.xml");
                foreach (var file in settingFiles)
                 { 
                     string filename = Path.GetFileName(file);
                     // Example: "Foo.settinginfo.xml" gives LastIndexOf 3, so the tag is "Foo".
                     // The dictionary compares keys with case sensitivity.
                     string moduleTag = filename.Substring(0, filename.LastIndexOf(".SettingInfo.xml", StringComparison.OrdinalIgnoreCase));

                     SettingInfo settingInfo;
                     try
                     {
                         using (System.IO.TextReader reader = new StreamReader(file))
                         {
                             settingInfo = _settingInfoXmlSerializer.Deserialize(reader) as SettingInfo;
                         }
                     }
                     catch (Exception)
                     {
                         _log.Error("Failed to deserialize " + file);
                         // The file name is logged before the original exception is rethrown with
                         // its stack intact.
                         throw;

                     }
                     _knownModules.Add(moduleTag, settingInfo);
                 }
            }
            else
            {
                // A missing folder only logs a warning, so the dictionary stays empty and every
                // filter returns nothing.
                _log.Warn("Cannot get the known modules at " + ModuleSettingInfoPath);
            }
        }

        internal static void AddKnownModule(string moduleTag, SettingInfo settingInfo)
        {
            AddKnownModule(moduleTag, settingInfo, false);
        }

        internal static void AddKnownModule(string moduleTag, SettingInfo settingInfo, bool clearPreviousModules)
        {
            if (clearPreviousModules)
            {
                _knownModules.Clear();
            }

            // Dictionary.Add throws ArgumentException for a tag that is already present unless the
            // dictionary was cleared first.
            _knownModules.Add(moduleTag, settingInfo);
        }
    }
}
