/*
 * Builds a case-insensitive catalog of installed modules keyed by product tag, merging three
 * sources in a fixed order. The catalog is filled first from the manifest files in the install's
 * Modules folder, then from the entries of ProductMap.xml checked against the Windows registry,
 * and last from a fallback that reads a version from an NCM config file under the web root. Every
 * entry passes through the same normalisation: short name, display name, navigation tab, license
 * name and version, and, when first added, queries from a provider. Optional caches map each
 * manifest path to its product tag, so an already parsed module can be reused.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Win32;
using Newtonsoft.Json;
using ValteMex.Logging;
using ValteMex.Net.SNMP;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Common.Models;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Orion.Core.Common.ModuleQueries;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Module.Models;
using ValteMex.Orion.Security;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Stateless apart from the static lookup tables below, so every method can be called without
    /// shared setup; all state for one load lives in the dictionaries passed in.
    /// </summary>
    public class ModuleCollectionLoader
    {
        private static readonly Log _log = new Log();
        /// <summary>
        /// Relative to HKEY_LOCAL_MACHINE; CheckForRegistryKey appends one subkey name from
        /// _productVersions to this path and treats the tag as installed if that subkey opens.
        /// </summary>
        private const string _productGuidPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\";
        /// <summary>
        /// Maps a product tag to the uninstall subkey names that show it is installed; any one
        /// match is enough. The comparer is the default ordinal one, so a lookup for "apm" finds no
        /// entry for "APM".
        /// </summary>
        private static readonly Dictionary<string, List<string>> _productVersions = new Dictionary<string, List<string>>
        {
            { "NCM",new List<string>{ "{4D6794DE-A3A5-45AB-9954-3185868DE8EC}"} },
            { "APM" ,new List<string>{ "{C985003E-88C9-47cc-B0AE-4248E336E9C2}", "{594F20AF-B589-4e6b-9BE7-CA1DEE992CD7}", "{3F1C7EEE-2362-43ca-8393-B0FFF4E487B6}"}},
            { "IPAM" ,new List<string>{ "{FEAC496E-517A-4d4a-94F2-3608CC014978}", "{03B3EE76-E35D-49e4-9224-073247EC4D89}", "{FEAC496E-517A-4D4A-94F2-3608CC014977}"}},
            { "VoIP" ,new List<string>{ "{9656875A-8D6B-433b-A4E1-573676221DA5}", "{ACD25EAB-8664-472D-A9F3-B786EB2E1905}"}},
            { "NTA" ,new List<string>{"{9014A3B2-C36E-473F-8C6E-7D6B05AF1674}", "{8B2383CC-2BAF-4ABB-B538-81CD54BA19F6}"}}
        };

        /// <summary>
        /// For special cases when the unique name for license does not match with product tag
        /// </summary>
        private static readonly Dictionary<string, string> _productTagToLicenseName = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            {"NTA","Orion NetFlow Traffic Analyzer"},
            {"VoIP", "IP SLA Manager"},
            {"Orion", "Core"}
        };

        //pre-defined because of TabName without product
        private static readonly Dictionary<string, string> _predefinedTabNames = new Dictionary<string, string>
        {
            { "Orion", "Home" },
            { "NPM", "Network" },
            { "NCM", "NCM" },
            { "APM", "APM" },
            { "IPAM", "IPAM" },
            { "VoIP", "IPSLAM" },
            { "oldVoIP", "VoIP" }, //pred because of old version
            { "NTA", "NTA" },
            { "Storage", "Storage" },
            { "VIM", "Virtualization" },
            { "VRM", "Virtualization" },
            { "WTM", "WTM" },
            { "UDT", "UDT" }
        };

        /// <summary>
        /// Uses empty caches, so every manifest file is parsed from disk on each call.
        /// </summary>
        public Dictionary<string, ModuleInfo> Load()
        {
            return Load(new ConcurrentDictionary<string, ModuleInfo>(), new ConcurrentDictionary<string, string>(), new ModuleQueriesProviderComposite(new QueryFactory(), new TokenSubstitutionWrapper()));
        }

        /// <summary>
        /// The order of the three loaders matters: manifests win, the ProductMap pass only fills
        /// gaps or replaces the specific old APM and IPAM versions, and the NCM fallback runs only
        /// if no source has produced an "NCM" entry. Any exception is logged and rethrown, so
        /// callers never receive a partially built catalog.
        /// </summary>
        public Dictionary<string, ModuleInfo> Load(ConcurrentDictionary<string, ModuleInfo> dict, ConcurrentDictionary<string, string> mapping, IModuleQueriesProviderComposite moduleQueriesProvider)
        {
            _log.InfoFormat("Loading Module Collection information... Cached {0} mappings and {1} modules collections", mapping.Count, dict.Count);
            try
            {
                // Case-insensitive keys mean tags differing only in case collide; later loaders
                // check ContainsKey before adding, so a differently cased duplicate is skipped
                // rather than added twice.
                var modulesCollection = new Dictionary<string, ModuleInfo>(StringComparer.OrdinalIgnoreCase);

                LoadModulesInfoFromXmlFiles(modulesCollection, dict, mapping, GetModuleXmlFilesLocations(), moduleQueriesProvider);
                LoadOldModulesInfo(modulesCollection);
                LoadNcmModuleInfo(modulesCollection);

                _log.Info("Loading Module Collection information finished!");

                return modulesCollection;
            }
            catch (Exception e)
            {
                _log.Error("Error while loading Module Collection data.", e);
                throw;
            }
        }

        /// <summary>
        /// Resolved on each access from OrionConfiguration.InstallPath, so a change to the install
        /// path is picked up without restarting.
        /// </summary>
        public static string DataFilePath => Path.Combine(OrionConfiguration.InstallPath, "Modules");

        #region private methods

        /// <summary>
        /// Convenience overload with empty caches; every path in files is parsed.
        /// </summary>
        public static void LoadModulesInfoFromXmlFiles(Dictionary<string, ModuleInfo> collection, IEnumerable<string> files, IModuleQueriesProviderComposite moduleQueriesProvider)
        {
            LoadModulesInfoFromXmlFiles(collection, new ConcurrentDictionary<string, ModuleInfo>(), new ConcurrentDictionary<string, string>(), files, moduleQueriesProvider);
        }

        /// <summary>
        /// For each path, a cache hit needs both the path-to-tag mapping and a cached module under
        /// that tag; otherwise the file is parsed and normalised through LoadModulesInfo. Discovery
        /// plugins are stamped with their module's tag only after all files are processed, so it
        /// covers cached and new entries alike.
        /// </summary>
        public static void LoadModulesInfoFromXmlFiles(
            Dictionary<string, ModuleInfo> collection,
            ConcurrentDictionary<string, ModuleInfo> modules,
            ConcurrentDictionary<string, string> mappings,
            IEnumerable<string> files,
            IModuleQueriesProviderComposite moduleQueriesProvider)
        {
            foreach (string moduleFilePath in files)
            {
                _log.DebugFormat("Found {0} module manifest. Creating corresponding moduleInfo...", moduleFilePath);
                // Both lookups must succeed; a mapping whose tag has no cached module falls
                // through to a fresh parse.
                if (mappings.ContainsKey(moduleFilePath) && modules.ContainsKey(mappings[moduleFilePath]))
                {
                    _log.DebugFormat("Module {0} manifest already cached. Getting its moduleInfo from the cache...", moduleFilePath);
                    // Dictionary.Add throws ArgumentException if the tag is already in the
                    // collection, unlike the miss path, which silently keeps the first entry.
                    collection.Add(mappings[moduleFilePath], modules[mappings[moduleFilePath]]);
                }
                else
                {
                    ModuleInfo moduleInfo = LoadModuleInfo(moduleFilePath);
                    LoadModulesInfo(moduleInfo, collection, moduleQueriesProvider);
                    // Only the path mapping is written here; the parsed module reaches the
                    // collection solely through LoadModulesInfo, and only if its tag was not
                    // already present.
                    mappings[moduleFilePath] = moduleInfo.ProductTag;
                }
            }

            UpdateDiscoveryPluginInfo(collection.Values);
        }

        /// <summary>
        /// Same pipeline as the file loader but for one manifest from an already open reader, which
        /// the caller keeps ownership of; ParseModuleXml reads it to the end.
        /// </summary>
        public static void LoadModulesInfoFromXmlReader(IDictionary<string, ModuleInfo> collection, XmlReader reader, IModuleQueriesProviderComposite moduleQueriesProvider)
        {
            var moduleInfo = new ModuleInfo();
            ParseModuleXml(moduleInfo, reader);
            LoadModulesInfo(moduleInfo, collection, moduleQueriesProvider);
            UpdateDiscoveryPluginInfo(collection.Values);
        }

        /// <summary>
        /// Fills derived fields in place and then adds the module only if its tag is new, so for
        /// duplicate tags the first one loaded wins and the later one's queries are never fetched.
        /// Example: ProductName "X", Version "2.1", no short name, tag "VoIP" gives short name
        /// "VoIP", display name "X v2.1" and tab "VoIP".
        /// </summary>
        public static void LoadModulesInfo(ModuleInfo moduleInfo, IDictionary<string, ModuleInfo> collection, IModuleQueriesProviderComposite moduleQueriesProvider)
        {
            if (string.IsNullOrEmpty(moduleInfo.ProductShortName))
            {
                // If moduleInfo.ProductShortName is empty it is old module which doesn't provide it, use ProductTag
                moduleInfo.ProductShortName = moduleInfo.ProductTag;
                _log.DebugFormat("ProductShortName not found for module: {0}, set to ProductTag: {1}", moduleInfo.ProductName, moduleInfo.ProductTag);
            }

            moduleInfo.ProductDisplayName = $"{moduleInfo.ProductName} v{moduleInfo.Version}";

            // A TabName from the manifest takes priority; the predefined table is only a fallback.
            if (string.IsNullOrEmpty(moduleInfo.NavigationTabName))
            {
                moduleInfo.NavigationTabName = GetModuleTabName(moduleInfo.ProductTag, moduleInfo.Version);
            }

            SetModuleLicenseInfo(moduleInfo);

            if (!collection.ContainsKey(moduleInfo.ProductTag))
            {
                // Queries are attached before insertion so the entry is complete when it becomes
                // visible in the collection.
                AddModuleQueriesIfAny(moduleInfo, moduleQueriesProvider);
                collection.Add(moduleInfo.ProductTag, moduleInfo);
            }
        }

        /// <summary>
        /// Tries up to four times: IOExceptions on attempts 1 to 3 are logged and followed by a
        /// one-second pause, and a failure on attempt 4 propagates because the filter then no
        /// longer matches. Parse errors other than IOException are never retried. A fresh
        /// ModuleInfo is created per attempt, so a half-read try leaves no fields behind.
        /// </summary>
        internal static ModuleInfo LoadModuleInfo(string filename)
        {
            for (var retryCount = 1; ; retryCount++)
            {
                try
                {
                    var moduleInfo = new ModuleInfo();
                    // XmlResolver is set to null so external entities and DTDs referenced by the
                    // manifest are not fetched.
                    using (var reader = new XmlTextReader(filename) { XmlResolver = null })
                    {
                        ParseModuleXml(moduleInfo, reader);
                    }

                    return moduleInfo;
                }
                catch (IOException e) when (retryCount <= 3)
                {
                    _log.Warn($"Failed to load module info from '{filename}'.  Retry {retryCount} of {3}.", e);
                    Thread.Sleep(TimeSpan.FromMilliseconds(1000));
                }
            }
        }

        /// <summary>
        /// Single forward pass over the reader that acts on element names alone, whatever their
        /// nesting depth. Leaf values are taken with ReadElementString; container elements
        /// (RemoveOldJobResults, DiscoveryPlugins, DiscoveryPlugin, BundledProductTags,
        /// DatabaseRequirements) only open a local accumulator, and their children are collected
        /// into it. Each accumulator is validated and copied onto moduleInfo when the matching end
        /// element is seen. A child that appears while its accumulator is null is ignored, apart
        /// from Tag, which is logged.
        /// </summary>
        internal static void ParseModuleXml(ModuleInfo moduleInfo, XmlReader xmlreader)
        {
            // Local accumulators live for the whole pass and are reset to null when their section
            // closes, so values from one DiscoveryPlugin or pattern list never leak into the next.
            string strValue;
            DiscoveryPluginInfo discoveryPluginInfo = null;
            HashSet<DiscoveryPollingEngineType> discoveryPollingEngineTypes = null;
            RemoveOldOnetimeJobResultsInfo removeOldJobResultsInfo = null;
            List<string> removeOldJobResultsInfoLogFilePattern = null;
            HashSet<string> bundledProductTags = null;

            while (xmlreader.Read())
            {
                if (xmlreader.NodeType == XmlNodeType.Element)
                {
                    switch (xmlreader.Name)
                    {
                        case "DisplayName":
                            moduleInfo.ProductName = xmlreader.ReadElementString();
                            _log.DebugFormat("Found DisplayName: {0}", moduleInfo.ProductName);
                            break;
                        case "DisplayShortName":
                            moduleInfo.ProductShortName = xmlreader.ReadElementString();
                            _log.DebugFormat("Found DisplayShortName: {0}", moduleInfo.ProductShortName);
                            break;
                        case "ModuleName":
                            moduleInfo.ProductTag = xmlreader.ReadElementString();
                            _log.DebugFormat("Found ModuleName: {0}", moduleInfo.ProductTag);
                            break;
                        case "ModuleVersion":
                            moduleInfo.Version = xmlreader.ReadElementString();
                            _log.DebugFormat("Found ModuleVersion: {0}", moduleInfo.Version);
                            break;
                        case "ModuleLicenseVersion":
                            moduleInfo.LicenseVersion = xmlreader.ReadElementString();
                            _log.DebugFormat("Found ModuleLicenseVersion: {0}", moduleInfo.LicenseVersion);
                            break;
                        case "ModuleLicenseName":
                            moduleInfo.LicenseName = xmlreader.ReadElementString();
                            _log.DebugFormat("Found ModuleLicenseName: {0}", moduleInfo.LicenseName);
                            break;
                        // Older single-element form: adds a license entry that has only a name;
                        // the AdditionalLicense element below is the form that also carries a
                        // version.
                        case "AdditionalModuleLicenseName":
                            strValue = xmlreader.ReadElementString();
                            moduleInfo.AdditionalLicenses.Add(new AdditionalLicense { Name = strValue });
                            _log.DebugFormat("Found AdditionalModuleLicenseName: {0}", strValue);
                            break;
                        case "TabName":
                            moduleInfo.NavigationTabName = xmlreader.ReadElementString();
                            _log.DebugFormat("Found TabName: {0}", moduleInfo.NavigationTabName);
                            break;
                        // Starts collecting cleanup settings; nothing reaches moduleInfo until the
                        // RemoveOldJobResults end element.
                        case "RemoveOldJobResults":
                            xmlreader.ReadStartElement();

                            _log.DebugFormat("Found RemoveOldJobResults section START");
                            removeOldJobResultsInfo = new RemoveOldOnetimeJobResultsInfo();
                            break;
                        case "MaxLogFileAge":
                            if (removeOldJobResultsInfo != null)
                            {
                                strValue = xmlreader.ReadElementString();

                                // TimeSpan.TryParse accepts forms such as "1.12:00:00" for one day
                                // and twelve hours; an unparsable value is logged and
                                // MaxLogFileAge keeps its default.
                                if (TimeSpan.TryParse(strValue, out var result))
                                {
                                    removeOldJobResultsInfo.MaxLogFileAge = result;
                                }
                                else
                                {
                                    _log.ErrorFormat("Unable to parse removeOldJobResultsInfo MaxLogFileAge from value \"{0}\"", strValue);
                                }
                            }
                            break;
                        case "LogsDirectory":
                            if (removeOldJobResultsInfo != null)
                            {
                                strValue = xmlreader.ReadElementString();
                                removeOldJobResultsInfo.AddLogFilesPath(strValue);
                            }
                            break;
                        // Opens a fresh list only inside RemoveOldJobResults; LogFilesPattern
                        // entries seen before this or outside that section are dropped.
                        case "LogFilesPatterns":
                            if (removeOldJobResultsInfo != null)
                            {
                                removeOldJobResultsInfoLogFilePattern = new List<string>();
                                _log.DebugFormat("Found RemoveOldJobResults.LogFilesPatterns section START");
                            }
                            break;
                        case "LogFilesPattern":
                            if (removeOldJobResultsInfoLogFilePattern != null)
                            {
                                removeOldJobResultsInfoLogFilePattern.Add(xmlreader.ReadElementString());
                            }
                            break;
                        case "DiscoveryPlugins":
                            xmlreader.ReadStartElement();
                            _log.DebugFormat("Found discovery plugins section START");
                            break;
                        case "DiscoveryPlugin":
                            xmlreader.ReadStartElement();
                            discoveryPluginInfo = new DiscoveryPluginInfo();
                            _log.DebugFormat("Found discovery plugin");
                            break;
                        // A value that fails to parse leaves ProcessingOrder at its default, and
                        // such a plugin is later rejected by the "> 0" check at its end element.
                        case "ProcessingOrder":
                            if (discoveryPluginInfo != null)
                            {
                                strValue = xmlreader.ReadElementString();
                                int processingOrder = 0;
                                if (Int32.TryParse(strValue, out processingOrder))
                                {
                                    discoveryPluginInfo.ProcessingOrder = processingOrder;
                                }
                                else
                                {
                                    _log.ErrorFormat("Unable to parse discovery plugin processing order from value \"{0}\"", strValue);
                                }
                            }
                            break;
                        case "PluginTypeName":
                            if (discoveryPluginInfo != null)
                            {
                                strValue = xmlreader.ReadElementString();
                                discoveryPluginInfo.PluginTypeName = strValue;
                            }
                            break;
                        case "PluginAssemblyName":
                            if (discoveryPluginInfo != null)
                            {
                                strValue = xmlreader.ReadElementString();
                                discoveryPluginInfo.PluginAssemblyName = strValue;
                            }
                            break;
                        // The set is created lazily per plugin and cleared at the plugin's end
                        // element; it removes duplicates, so listing the same engine type twice
                        // stores it once. This overload of Enum.TryParse is case-sensitive, unlike
                        // the RequiredFeatures parse below.
                        case "SupportedPollingEngineType":
                            if (discoveryPluginInfo != null)
                            {
                                if (discoveryPollingEngineTypes == null)
                                {
                                    discoveryPollingEngineTypes = new HashSet<DiscoveryPollingEngineType>();
                                }
                                strValue = xmlreader.ReadElementString();
                                DiscoveryPollingEngineType pollingEngineType;
                                if (Enum.TryParse(strValue, out pollingEngineType))
                                {
                                    discoveryPollingEngineTypes.Add(pollingEngineType);
                                }
                                else
                                {
                                    _log.Error($"Value '{strValue}' is not valid for DiscoveryPollingEngineType. Only valid values are ({string.Join(", ", Enum.GetNames(typeof(DiscoveryPollingEngineType)))}). Ignoring.");
                                }
                            }
                            break;
                        // Invalid boolean text leaves IsScalable unchanged without an error log.
                        case "Scalable":
                            bool isScalableValue;
                            if (bool.TryParse(xmlreader.ReadElementString(), out isScalableValue))
                            {
                                moduleInfo.IsScalable = isScalableValue;
                            }
                            _log.DebugFormat("Found ModuleLicenseVersion: {0}", moduleInfo.IsScalable);
                            break;
                        case "ValidateUpdateNotification":
                            // The manifest value is stored only after passing through
                            // CleanSQLParam, and AddModuleQueriesIfAny may later replace it with
                            // the provider's value.
                            moduleInfo.ValidateUpdateNotification = DatabaseFunctions.CleanSQLParam(xmlreader.ReadElementString());
                            _log.DebugFormat("Found ValidateUpdateNotification: {0}", moduleInfo.ValidateUpdateNotification);
                            break;
                        case "CustomPropertiesPlugin":
                            _log.DebugFormat("Found CustomPropertiesPlugin section");
                            // XNode.ReadFrom consumes the whole subtree, so the
                            // CustomPropertiesPlugin children are never seen by this switch; when
                            // the result is not an element the loop simply moves on.
                            if (!(XNode.ReadFrom(xmlreader) is XElement customPropertiesElement))
                            {
                                continue;
                            }

                            try
                            {
                                moduleInfo.CustomPropertiesPlugin = CustomPropertiesPlugin.Load(customPropertiesElement);
                            }
                            catch (Exception e)
                            {
                                _log.Warn("Unable to read custom properties plugin from element CustomPropertiesPlugin", e);
                            }
                            break;
                        // Opens a new license entry that the following AdditionalLicenseName and
                        // AdditionalLicenseVersion fill in.
                        case "AdditionalLicense":
                            moduleInfo.AdditionalLicenses.Add(new AdditionalLicense());
                            break;
                        case "AdditionalLicenseName":
                            // Always writes to the most recently added license, so these child
                            // elements must come after an AdditionalLicense or
                            // AdditionalModuleLicenseName element.
                            moduleInfo.AdditionalLicenses[moduleInfo.AdditionalLicenses.Count - 1].Name = xmlreader.ReadElementString();
                            break;
                        case "AdditionalLicenseVersion":
                            moduleInfo.AdditionalLicenses[moduleInfo.AdditionalLicenses.Count - 1].Version = xmlreader.ReadElementString();
                            break;
                        // Matches the literal element name "DisableFooter" by way of nameof, so
                        // renaming the property also changes the XML name that is recognised.
                        case nameof(moduleInfo.DisableFooter):
                            bool disableFooter;
                            var strDisableFooter = xmlreader.ReadElementString();
                            if (bool.TryParse(strDisableFooter, out disableFooter))
                            {
                                moduleInfo.DisableFooter = disableFooter;
                                _log.DebugFormat("Found {0}: {1}", nameof(moduleInfo.DisableFooter), moduleInfo.DisableFooter);
                            }
                            else
                            {
                                _log.ErrorFormat("Unable to parse {0} from value \"{1}\"", nameof(moduleInfo.DisableFooter), strDisableFooter);
                            }
                            break;
                        case "BundledProductTags":
                            xmlreader.ReadStartElement();
                            _log.DebugFormat("Found BundledProductTags section START");
                            // Case-insensitive set: tags "A" and "a" collapse into one entry.
                            bundledProductTags = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                            break;
                        case "Tag":
                            strValue = xmlreader.ReadElementString();
                            _log.DebugFormat("Found Tag: {0}", strValue);
                            if (bundledProductTags != null)
                            {
                                bundledProductTags.Add(strValue);
                            }
                            else
                            {
                                _log.WarnFormat("Found Tag \"{0}\" without parent BundledProductTags element. It will be ignored", strValue);
                            }
                            break;
                        case "DatabaseRequirements":
                            xmlreader.ReadStartElement();
                            _log.DebugFormat("Found DatabaseRequirements section START");

                            // Creates the object that the AzureSupported and RequiredFeatures
                            // cases below write into, so those elements rely on a preceding
                            // DatabaseRequirements start element.
                            moduleInfo.DatabaseRequirements = new DatabaseRequirements();
                            break;
                        case "AzureSupported":
                            var strAzureSupported = xmlreader.ReadElementString();
                            bool azureSupported;
                            if (bool.TryParse(strAzureSupported, out azureSupported))
                            {
                                moduleInfo.DatabaseRequirements.AzureSupported = azureSupported;
                                _log.Debug($"Found AzureSupported: {strAzureSupported}");
                            }
                            else
                            {
                                _log.Error($"Unable to parse AzureSupported from value \"{strAzureSupported}\"");
                            }
                            break;
                        case "RequiredFeatures":
                            var strRequiredFeatures = xmlreader.ReadElementString();
                            Common.Models.DatabaseRequirements.DatabaseFeatures requiredFeatures;
                            // Case-insensitive parse, so "none" and "None" both match an enum
                            // member; a failure is logged and the previous value is kept.
                            if (Enum.TryParse(strRequiredFeatures, true, out requiredFeatures))
                            {
                                moduleInfo.DatabaseRequirements.RequiredFeatures = requiredFeatures;
                                _log.Debug($"Found RequiredFeatures: {requiredFeatures}");
                            }
                            else
                            {
                                _log.Error($"Unable to parse RequiredFeatures from value \"{strRequiredFeatures}\"");
                            }
                            break;
                    }
                }
                else if (xmlreader.NodeType == XmlNodeType.EndElement)
                {
                    switch (xmlreader.Name)
                    {
                        case "DatabaseRequirements":
                            xmlreader.ReadEndElement();   //</DatabaseRequirements>
                            _log.Debug("Found DatabaseRequirements section END");
                            break;
                        case "DiscoveryPlugins":
                            xmlreader.ReadEndElement();
                            _log.DebugFormat("Found discovery plugins section END");
                            break;
                        // A plugin is accepted only if it has a type name, an assembly name and a
                        // positive processing order; for example, order "0" or a missing assembly
                        // name logs the values and discards the plugin. In both outcomes the
                        // per-plugin state is reset.
                        case "DiscoveryPlugin":
                            xmlreader.ReadEndElement();

                            if (discoveryPluginInfo == null)
                            {
                                _log.Error("Unable to read discovery plugin info.");
                                break;
                            }

                            if (string.IsNullOrEmpty(discoveryPluginInfo.PluginTypeName) ||
                                string.IsNullOrEmpty(discoveryPluginInfo.PluginAssemblyName) ||
                                discoveryPluginInfo.ProcessingOrder <= 0)
                            {
                                _log.ErrorFormat("Discovery plugin info is not valid for:\r\nPluginTypeName = [{0}]\r\nPluginAssemblyName = [{1}]\r\nProcessingOrder = [{2}]", discoveryPluginInfo.PluginTypeName, discoveryPluginInfo.PluginAssemblyName, discoveryPluginInfo.ProcessingOrder);
                            }
                            else
                            {
                                if (discoveryPollingEngineTypes != null)
                                {
                                    // When no SupportedPollingEngineType elements were given, the
                                    // plugin keeps whatever default SupportedPollingEngineTypes it
                                    // had.
                                    discoveryPluginInfo.SupportedPollingEngineTypes = discoveryPollingEngineTypes.ToArray();
                                }
                                moduleInfo.DiscoveryPlugins.Add(discoveryPluginInfo);
                                _log.DebugFormat("Adding dicovery plugin:\r\nPluginTypeName = [{0}]\r\nPluginAssemblyName = [{1}]\r\nProcessingOrder = [{2}]", discoveryPluginInfo.PluginTypeName, discoveryPluginInfo.PluginAssemblyName, discoveryPluginInfo.ProcessingOrder);
                            }

                            discoveryPluginInfo = null;
                            discoveryPollingEngineTypes = null;
                            break;
                        case "LogFilesPatterns":
                            xmlreader.ReadEndElement();
                            _log.DebugFormat("Found RemoveOldJobResults.LogFilesPatterns section END");
                            // Patterns are committed only when both the list and the enclosing
                            // cleanup section are open; otherwise an error is logged and any
                            // collected patterns stay pending.
                            if (removeOldJobResultsInfoLogFilePattern != null && removeOldJobResultsInfo != null)
                            {
                                removeOldJobResultsInfo.LogFileNamePattern = removeOldJobResultsInfoLogFilePattern.ToArray();
                                removeOldJobResultsInfoLogFilePattern = null;
                            }
                            else
                            {
                                _log.ErrorFormat("Unable to parse removeOldJobResultsInfo LogFilesPatterns");
                            }
                            break;
                        case "RemoveOldJobResults":
                            _log.DebugFormat("Found RemoveOldJobResults section END");
                            if (removeOldJobResultsInfo != null)
                            {
                                moduleInfo.RemoveOldJobResult = removeOldJobResultsInfo;
                                removeOldJobResultsInfo = null;
                            }
                            break;
                        case "BundledProductTags":
                            _log.DebugFormat("Found BundledProductTags section END");
                            if (bundledProductTags != null)
                            {
                                // Copies the set into an array; the order of tags is not
                                // guaranteed to match the manifest.
                                moduleInfo.BundledProductTags = bundledProductTags.ToArray();
                                bundledProductTags = null;
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes each discovery plugin's ModuleName from its owning module's ProductTag; running
        /// it again over the same modules gives the same result, so it is called after every load.
        /// </summary>
        private static void UpdateDiscoveryPluginInfo(IEnumerable<ModuleInfo> moduleInfos)
        {
            foreach (var moduleInfo in moduleInfos.Where(item => item.DiscoveryPlugins != null))
            {
                foreach (var pluginInfo in moduleInfo.DiscoveryPlugins)
                {
                    pluginInfo.ModuleName = moduleInfo.ProductTag;
                }
            }
        }

        /// <summary>
        /// This method check ProductMap.xml for installed modules which doesn't have a moduleInfo
        /// </summary>
        private static void LoadOldModulesInfo(Dictionary<string, ModuleInfo> collection)
        {
            string productMapFilePath = Path.Combine(OrionConfiguration.InstallPath, "ProductMap.xml");

            if (!File.Exists(productMapFilePath))
            {
                return;
            }

            var productMapXmlDocument = new XmlDocument();
            productMapXmlDocument.Load(productMapFilePath);

            if (productMapXmlDocument.DocumentElement == null)
            {
                return;
            }

            foreach (XmlNode productNode in productMapXmlDocument.DocumentElement.ChildNodes)
            {
                // A node without a ProductTag attribute yields an empty tag, which
                // CheckForRegistryKey rejects, so such nodes add nothing.
                string productTag = productNode.Attributes["ProductTag"] != null ? productNode.Attributes["ProductTag"].InnerText : string.Empty;
                if (productTag.Equals("NCM", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // An APM or IPAM entry whose version does not match the special case falls through
                // to the general "add if absent" check below, which then does nothing because the
                // tag is present.
                if (productTag.Equals("APM", StringComparison.OrdinalIgnoreCase))
                {
                    ModuleInfo oldApmModule = collection.ContainsKey("APM") ? collection["APM"] : null;
                    if (oldApmModule != null && oldApmModule.Version == "3.0")
                    {
                        ModuleInfo updatedApmModule = GetModulesInfoFromRegistry(productNode);
                        collection.Remove("APM");
                        collection.Add(updatedApmModule.ProductTag, updatedApmModule);
                        continue;
                    }
                }

                if (productTag.Equals("IPAM", StringComparison.OrdinalIgnoreCase))
                {
                    ModuleInfo oldIpamModule = collection.ContainsKey("IPAM") ? collection["IPAM"] : null;
                    if (oldIpamModule != null && oldIpamModule.Version == "1.5")
                    {
                        ModuleInfo updatedIpamModule = GetModulesInfoFromRegistry(productNode);
                        // Comparison is against the exact string "1.6.0": a registry value of
                        // "1.6" keeps the old manifest entry.
                        if (!updatedIpamModule.Version.Equals("1.6.0", StringComparison.OrdinalIgnoreCase))
                        {
                            continue;  //means it's still old version
                        }

                        collection.Remove("IPAM");
                        collection.Add(updatedIpamModule.ProductTag, updatedIpamModule);
                        continue;
                    }
                }

                if (!collection.ContainsKey(productTag))
                {
                    // "Orion" bypasses the uninstall-key check, so it is always looked up in the
                    // registry when no manifest supplied it.
                    if (productTag.Equals("Orion", StringComparison.OrdinalIgnoreCase) || CheckForRegistryKey(productTag))
                    {
                        _log.DebugFormat("ProductTag: {0} doesn't exists in modulesCollection, getting info from the registry.", productTag);
                        ModuleInfo updatedModule = GetModulesInfoFromRegistry(productNode);

                        if (updatedModule != null)
                        {
                            collection.Add(updatedModule.ProductTag, updatedModule);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Last-resort source for NCM: it runs only when no earlier loader produced an "NCM" entry.
        /// It looks under the configured web root for an "NCM" subfolder containing NCM.config and
        /// requires an NCM uninstall key; the version is read from configuration/version. No module
        /// is added when the web root, folder, file, key or version node is missing, or when the
        /// version text is empty.
        /// </summary>
        private static void LoadNcmModuleInfo(Dictionary<string, ModuleInfo> collection)
        {
            if (collection.ContainsKey("NCM"))
            {
                return;
            }

            // The web root comes from a registry setting, falling back to a built-in default path,
            // with "Orion" appended.
            string orionWebRootLocation = Path.Combine(RegistrySettings.GetSetting("ValteMex 2002", "Orion", "Web Root Dir", @"C:\InetPub\ValteMex"), "Orion");

            if (!Directory.Exists(orionWebRootLocation))
            {
                return;
            }

            string version = string.Empty;
            string[] directories = Directory.GetDirectories(orionWebRootLocation);
            foreach (string directory in directories)
            {
                DirectoryInfo fileDirectory = new DirectoryInfo(directory);
                XmlDocument configFile = new XmlDocument();

                // The folder name is compared case-insensitively, so "ncm" qualifies as well.
                if (!fileDirectory.Name.Equals("NCM", StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }

                string configFileLocation = Path.Combine(directory, fileDirectory.Name + ".config");
                // The registry check runs once per matching folder, so a config file alone is not
                // enough to report NCM as installed.
                if (!File.Exists(configFileLocation) || !CheckForRegistryKey("NCM"))
                {
                    continue;
                }

                configFile.Load(configFileLocation);
                XmlNode moduleVersionNode = configFile.SelectSingleNode("configuration/version");
                if (moduleVersionNode != null)
                {
                    version = moduleVersionNode.InnerText;
                }
            }

            // An empty or missing version means nothing is added, even if the folder and key
            // exist.
            if (!string.IsNullOrEmpty(version))
            {
                ModuleInfo moduleInfo = new ModuleInfo();
                {
                    moduleInfo.ProductTag = "NCM";
                    moduleInfo.ProductShortName = moduleInfo.ProductTag;
                    moduleInfo.ProductName = "ValteMex Orion NCM";
                    moduleInfo.ProductDisplayName = $"{moduleInfo.ProductName} v{version}";
                    moduleInfo.HotfixVersion = string.Empty;
                    // An empty hotfix string does not parse, so HotfixVersionNumber is null.
                    moduleInfo.HotfixVersionNumber = GetHotfixVersionNumber(moduleInfo.HotfixVersion);
                    moduleInfo.Version = version;
                    moduleInfo.ProductLicense = string.Empty;
                    moduleInfo.NavigationTabName = _predefinedTabNames["NCM"];
                }

                SetModuleLicenseInfo(moduleInfo);
                collection.Add(moduleInfo.ProductTag, moduleInfo);
            }
        }

        /// <summary>
        /// Check for values in registry based on ".//structures/products/product" nodes in ProductMap.xml file
        /// </summary>
        /// <param name="productNode">product node from ".//structures/products/product" path</param>
        /// <returns>moduleInfo if it exists and is installed, null otherwise</returns>
        private static ModuleInfo GetModulesInfoFromRegistry(XmlNode productNode)
        {
            ModuleInfo updatedModule = new ModuleInfo();
            string description = productNode.Attributes["Description"] != null ? productNode.Attributes["Description"].InnerText : string.Empty;
            string productTag = productNode.Attributes["ProductTag"] != null ? productNode.Attributes["ProductTag"].InnerText : string.Empty;
            bool exists = false;
            const string unknown = "unknown";
            _log.Debug("Getting module info from registry, ProductTag: " + productTag);

            foreach (XmlNode node in productNode.ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                string registryKeyPath = node.Attributes["key"].Value;
                string registryValueName = node.Attributes["value"].Value;
                string nodeValueType = node.Attributes["type"].Value;
                // Returns null both when the key or the value is absent, so the two cases are not
                // told apart.
                object registryValue = Registry.GetValue(registryKeyPath, registryValueName, null);
                if (registryValue != null)
                {
                    exists = true;
                    updatedModule.ProductTag = productTag;
                    updatedModule.ProductName = description;
                }

                // Type and value names are lowered with the invariant culture, so matching is
                // case-insensitive and independent of the machine's locale.
                switch (nodeValueType.ToLower(CultureInfo.InvariantCulture))
                {
                    case "display":
                        switch (registryValueName.ToLower(CultureInfo.InvariantCulture))
                        {
                            case "productdisplayname":
                                // ProductDisplayName is always before HotfixValueName in ProductMap file
                                updatedModule.ProductDisplayName = (registryValue != null) ? registryValue.ToString() : unknown;

                                // Gives HotfixVersion a placeholder when no hotfix value has been
                                // processed yet; a later "hotfixversion" node overwrites it with
                                // the real value.
                                if (updatedModule.HotfixVersion == null)
                                {
                                    updatedModule.HotfixVersion = unknown;
                                    updatedModule.HotfixVersionNumber = GetHotfixVersionNumber(updatedModule.HotfixVersion);
                                }
                                _log.Debug("Found in registry ProductDisplayName: " + updatedModule.ProductDisplayName);
                                break;

                            case "hotfixversion":
                                updatedModule.HotfixVersion = (registryValue != null) ? registryValue.ToString() : unknown;
                                // A numeric hotfix such as "3" gives HotfixVersionNumber 3;
                                // "unknown" or any non-integer text gives null.
                                updatedModule.HotfixVersionNumber = GetHotfixVersionNumber(updatedModule.HotfixVersion);
                                if (updatedModule.ProductDisplayName == null)
                                {
                                    updatedModule.ProductDisplayName = unknown;
                                }
                                _log.Debug("Found in registry HotfixVersion: " + updatedModule.HotfixVersion);
                                break;
                        }

                        break;

                    case "appendversion":
                        updatedModule.Version = (registryValue != null) ? registryValue.ToString() : unknown;
                        _log.Debug("Found in registry Version: " + updatedModule.Version);
                        break;

                    case "licensesize":
                        updatedModule.ProductLicense = (registryValue != null) ? registryValue.ToString() : unknown;
                        _log.Debug("Found in registry ProductLicense: " + updatedModule.ProductLicense);
                        break;
                }
            }

            if (string.IsNullOrEmpty(updatedModule.ProductShortName))
            {
                // If moduleInfo.ProductShortName is empty it is old module which doesn't provide it, use ProductTag
                updatedModule.ProductShortName = updatedModule.ProductTag;
                _log.DebugFormat("ProductShortName not found for module: {0}, set to ProductTag: {1}", productTag, updatedModule.ProductTag);
            }

            // A display name that is still "unknown" is rebuilt from the description and version:
            // description "X" and version "2.0" give "X v2.0".
            if (exists && updatedModule.ProductDisplayName.Equals(unknown, StringComparison.InvariantCultureIgnoreCase))
            {
                updatedModule.ProductDisplayName = $"{description} v{updatedModule.Version}";
            }

            updatedModule.NavigationTabName = GetModuleTabName(updatedModule.ProductTag, updatedModule.Version);
            SetModuleLicenseInfo(updatedModule);

            if (!exists)
            {
                return null;
            }

            return updatedModule;
        }

        /// <summary>
        /// Returns the integer value of the hotfix text, or null for empty, null or non-numeric
        /// text such as "unknown".
        /// </summary>
        private static int? GetHotfixVersionNumber(string hotfixVersion)
        {
            if (int.TryParse(hotfixVersion, out int hotfixVersionNumber))
            {
                return hotfixVersionNumber;
            }
            return null;
        }

        /// <summary>
        /// Returns every file at the top level of the Modules folder, whatever its extension, with
        /// no recursion; a missing folder yields an empty sequence after a warning.
        /// </summary>
        private static IEnumerable<string> GetModuleXmlFilesLocations()
        {
            if (Directory.Exists(DataFilePath))
            {
                return Directory.GetFiles(DataFilePath);
            }

            _log.WarnFormat("Couldn't get modules xml files - {0} doesn't exist", DataFilePath);
            return new string[0];
        }

        /// <summary>
        /// True as soon as one uninstall subkey listed for the tag opens under HKEY_LOCAL_MACHINE;
        /// an empty tag or a tag absent from _productVersions is false without touching the
        /// registry.
        /// </summary>
        private static bool CheckForRegistryKey(string productTag)
        {
            if (string.IsNullOrEmpty(productTag))
            {
                _log.Debug("Empty string for product tag!");
                return false;
            }

            if (!_productVersions.ContainsKey(productTag))
            {
                _log.DebugFormat("Dictionary doesnt contain registry key values for product tag {0}!", productTag);
                return false;
            }

            foreach (var productVersion in _productVersions[productTag])
            {
                if (CheckKey(_productGuidPath + productVersion))
                {
                    _log.InfoFormat("Found registry key for module {0}", productTag);
                    return true;
                }
            }

            _log.DebugFormat("Not found registry key for {0} module!", productTag);
            return false;
        }

        /// <summary>
        /// Opens the subkey read-only and closes it in finally whether or not it opened; an
        /// exception such as a denied access is logged and treated as "not installed".
        /// </summary>
        private static bool CheckKey(string key)
        {
            RegistryKey registryKey = null;
            try
            {
                registryKey = Registry.LocalMachine.OpenSubKey(key);
                return registryKey != null;
            }
            catch (Exception ex)
            {
                _log.Error("Error key validation", ex);
                return false;
            }
            finally
            {
                registryKey?.Close();
            }
        }

        /// <summary>
        /// LicenseInfo ends up empty in every branch. When LicenseName is unset, it comes from
        /// _productTagToLicenseName or falls back to the tag, for example "VoIP" gives "IP SLA
        /// Manager" and "UDT" gives "UDT". When LicenseVersion is unset, it is taken from Version:
        /// "5" gives "5", "3.2.1" gives "3", and text that cannot be parsed, such as "abc", gives
        /// an empty string after an error log.
        /// </summary>
        private static void SetModuleLicenseInfo(ModuleInfo module)
        {
            if (!string.IsNullOrEmpty(module.ProductTag))
            {
                switch (module.ProductTag.ToUpperInvariant())
                {
                    case "ORION":
                        module.LicenseInfo = string.Empty;
                        break;
                    case "NPM":
                        module.LicenseInfo = string.Empty;
                        break;
                    default:
                        module.LicenseInfo = string.Empty;
                        break;
                }

                if (string.IsNullOrEmpty(module.LicenseName))
                {
                    _productTagToLicenseName.TryGetValue(module.ProductTag, out var licenseName);
                    if (string.IsNullOrEmpty(licenseName))
                    {
                        licenseName = module.ProductTag;
                    }

                    module.LicenseName = licenseName;
                }
            }
            else
            {
                module.LicenseInfo = string.Empty;
            }

            if (string.IsNullOrEmpty(module.LicenseVersion))
            {
                if (!string.IsNullOrEmpty(module.Version))
                {
                    // A plain integer is taken as is; returning here is harmless because license
                    // version handling is the last step of the method.
                    if (int.TryParse(module.Version, out int version))
                    {
                        module.LicenseVersion = version.ToString();
                        return;
                    }

                    // try to parse module.Version in simplified semantic versioning 
                    try
                    {
                        // returns Major.Minor.Build 
                        var v = new Version(module.Version);

                        // we care only about major number since that gets incremented in case of breaking changes
                        module.LicenseVersion = v.Major.ToString();
                    }
                    catch (Exception ex)
                    {
                        _log.Error($"Couldn't parse module version '{module.Version ?? string.Empty}'", ex);
                        module.LicenseVersion = string.Empty;
                    }
                }
                else
                {
                    module.LicenseVersion = string.Empty;
                }
            }
        }

        /// <summary>
        /// Only tags that parse, case-sensitively, to a WellKnownModules member get provider
        /// queries. Each of the three results is applied only when non-null, so a null from the
        /// provider keeps the value already parsed from the manifest, while a non-null
        /// ValidateUpdateNotification overrides it.
        /// </summary>
        private static void AddModuleQueriesIfAny(ModuleInfo moduleInfo, IModuleQueriesProviderComposite moduleQueriesProvider)
        {
            if (Enum.TryParse<WellKnownModules>(moduleInfo.ProductTag, out var wellKnownModule))
            {
                var elementCountQueries = moduleQueriesProvider.GetElementCountQueries(wellKnownModule);
                if (elementCountQueries != null)
                {
                    _log.DebugFormat("Setting ElementCountQueries from ModuleQueriesProvider for Module {0}", moduleInfo.ProductTag);
                    moduleInfo.ElementCountQueries = elementCountQueries.ToList();
                }

                var alertQueryDefinitions = moduleQueriesProvider.GetAlertQueryDefinitions(wellKnownModule);
                if (alertQueryDefinitions != null)
                {
                    _log.DebugFormat("Setting AlertQueryDefinitions from ModuleQueriesProvider for Module {0}", moduleInfo.ProductTag);
                    moduleInfo.AlertQueryDefinitions = alertQueryDefinitions.ToList();
                }

                var validateUpdateNotification = moduleQueriesProvider.GetValidateUpdateNotification(wellKnownModule);
                if (validateUpdateNotification != null)
                {
                    _log.DebugFormat("Setting ValidateUpdateNotification from ModuleQueriesProvider for Module {0}", moduleInfo.ProductTag);
                    moduleInfo.ValidateUpdateNotification = validateUpdateNotification;
                }
            }
            else
            {
                _log.DebugFormat("Unknown module {0}", moduleInfo.ProductTag);
            }
        }

        /// <summary>
        /// Returns "VoIP" for tag "VoIP" at exactly version "2.1", and otherwise the predefined
        /// name for the tag, for example "VoIP" at "4.0" gives "IPSLAM" and "VIM" gives
        /// "Virtualization". An empty or unknown tag gives an empty string.
        /// </summary>
        public static string GetModuleTabName(string moduleTag, string moduleVersion)
        {
            if (string.IsNullOrEmpty(moduleTag))
            {
                return string.Empty;
            }

            // The tag test ignores case but the version test is an exact ordinal match, so "2.1.0"
            // does not select the old tab name.
            if (moduleTag.Equals("VoIP", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(moduleVersion) && moduleVersion.Equals("2.1"))
            {
                return _predefinedTabNames["oldVoIP"];
            }

            // This lookup is case-sensitive, so "voip" at a version other than "2.1" gets an empty
            // tab name.
            if (_predefinedTabNames.ContainsKey(moduleTag))
            {
                return _predefinedTabNames[moduleTag];
            }

            return string.Empty;
        }
        #endregion
    }
}
