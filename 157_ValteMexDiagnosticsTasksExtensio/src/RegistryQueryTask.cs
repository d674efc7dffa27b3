/*
 * Collects Windows registry data for one configured key into a CSV entry of the diagnostics zip,
 * one "key,value name,value" line per value. The constructor reads the output name, a
 * case-insensitive QueryMode, an optional value name and the registry view, and takes the key path
 * from the element's inner text. Run opens a temp file and dispatches to a query method for the
 * mode. Each query method resolves the path through OpenRegistryKey and writes rows through
 * AddSingleValue or AddEmptyKey. CheckIfFeatureEnabled is a separate static helper that reads a
 * flag under HKEY_LOCAL_MACHINE.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using ValteMex.Diags.Extensions.Common;
using ValteMex.DepInjectedClassWalker.Interfaces;
using ValteMex.DepInjectedClassWalker.IoC;
using IZipArchive = ValteMex.Diags.Extensions.Common.IZipArchive;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    public class RegistryQueryTask : Task
    {
        private static readonly ILogger log = Installer.GetLogger<RegistryQueryTask>();

        public class TaskMetadata : TaskMetadata<RegistryQueryTask>
        {
            public TaskMetadata(IPluginProvider pluginProvider) : base(pluginProvider)
            {
            }

            public override IEnumerable<TaskServiceKey> PluginKeys
            {
                get { return new[] { new TaskServiceKey(FileExtensionSettings.MachineDefinitionsExtension, "registry") }; }
            }
        }

        private readonly string outputFile;
        private readonly string regKeyPath;
        private readonly string regKeyValueName;
        /// <summary>
        /// SingleValue writes one named value, Values all values of the key, Children the values of
        /// each direct subkey, and Subtree the key's own values plus every descendant, depth first.
        /// </summary>
        private enum QueryModes
        {
            SingleValue,
            Values,
            Children,
            Subtree
        }

        private readonly QueryModes queryMode;
        /// <summary>
        /// Chooses the 64-bit or 32-bit registry view for every key this task opens.
        /// </summary>
        private readonly bool _registry64;

        public RegistryQueryTask(System.Xml.XmlNode node) : base(node)
        {
            outputFile = GetAttribute(node, "OutputFile");

            try
            {
                // Parsing ignores case, so "subtree" selects Subtree; any failure to parse the
                // attribute falls back to Values.
                queryMode = (QueryModes)System.Enum.Parse(typeof(QueryModes), GetAttribute(node, "QueryMode"), true);
            }
            catch(Exception e)
            {
                log.LogError($"Unable to parse 'QueryMode' attribute value - setting to 'Values'. Error: {e}");
                queryMode = QueryModes.Values;
            }

            // ValueName is read only in SingleValue mode and stays null otherwise.
            if (queryMode == QueryModes.SingleValue)
                regKeyValueName = GetAttribute(node, "ValueName");

            _registry64 = GetAttributeAsBool(node, "Registry64", true);
            
            // The inner text is the full path including the hive, such as
            // HKEY_LOCAL_MACHINE\SOFTWARE\Example, which is the form OpenRegistryKey expects.
            regKeyPath = node.InnerText;
        }

        public override void Run(IZipArchive zipStream, IDictionary<string, string> dupWatcher, IDictionary<string, object> runtimeParams)
        {
            log.LogDebug("Querying system registry: " + Description);
            string tempFile = null;

            try
            {
                tempFile = Path.GetTempFileName();
                
                using (var file = new StreamWriter(File.Open(tempFile, FileMode.OpenOrCreate), Encoding.UTF8))
                {
                    switch(queryMode)
                    {
                        case QueryModes.SingleValue:
                            QuerySingleValue(file, regKeyPath, regKeyValueName);
                            break;
                        case QueryModes.Values:
                            QueryAllValues(file, regKeyPath);
                            break;
                        case QueryModes.Children:
                            // Passing false limits output to the direct children; the key's own
                            // values are not written in this mode.
                            QueryChildren(file, _registry64, regKeyPath, false);
                            break;
                        case QueryModes.Subtree:
                            QuerySubtree(file, regKeyPath);
                            break;
                        default:
                            log.LogError("Unsupported QueryMode '" + Enum.GetName(typeof(QueryModes), queryMode) + "'");
                            break;
                    }

                    file.Flush();
                }

                // Reached only if every query step succeeded, since AddSingleValue rethrows; a
                // failed read therefore adds no entry, while a key that cannot be opened only logs
                // and still zips an empty file.
                zipStream.AddFile(tempFile, outputFile);
            }
            catch(Exception e)
            {
                log.LogError($"Failed to query the system registry ({Description}). Error: {e}");
            }
            finally
            {
                if (tempFile != null)
                {
                    DeleteFile(tempFile, log);
                }
            }
        }

        private static void AddSingleValue(StreamWriter csvFile, RegistryKey key, string valueName)
        {
            try
            {
                // A value name that does not exist yields null from GetValue and is written as
                // "(null)".
                var valueObj = key.GetValue(valueName);

                var valueStr = valueObj == null ? "(null)" : RegistryValueToString(valueObj, key.GetValueKind(valueName));

                csvFile.WriteLine("{0},{1},{2}", key.Name, valueName, valueStr);
            }
            catch
            {
                log.LogError("Failed to obtain registry key value. Key: '" + key.Name + "' ValueName: '" + valueName + "'");
                // Rethrown after logging with the key and value names, so the whole query stops
                // and Run's handler logs the overall failure.
                throw;
            }
        }

        /// <summary>
        /// Converts the REG_BINARY and REG_MULTI_SZ registry values (for which .Net Framework provides special objects)
        /// to a normalized string (where no separator is applied to binary values returned by 'ToString')
        /// </summary>
        private static string RegistryValueToString(object value, RegistryValueKind valueKind)
        {
            switch (valueKind)
            {
                case RegistryValueKind.Binary:
                    // BitConverter gives "01-AB-FF" for the bytes 0x01, 0xAB, 0xFF; removing the
                    // dashes leaves "01ABFF".
                    return BitConverter.ToString((byte[])value).Replace("-", string.Empty);
                case RegistryValueKind.MultiString:
                    // Multi-string entries are joined with the platform newline, so such a value
                    // spans several lines of the output file.
                    return string.Join(Environment.NewLine, (string[])value);
                default:
                    return value.ToString();
            }
        }

        private static void AddEmptyKey(StreamWriter csvFile, RegistryKey key)
        {
            // A key with no values still appears, as one row with "(empty)" as value name and
            // "(null)" as value.
            csvFile.WriteLine("{0},{1},{2}", key.Name, "(empty)", "(null)");
        }

        private void QuerySingleValue(StreamWriter csvFile, string path, string valueName)
        {
            using (var key = OpenRegistryKey(_registry64, path))
            {
                if(key != null)
                {
                    AddSingleValue(csvFile, key, valueName);
                }
                else
                {
                    log.LogError("Unable to open registry key '" + path + "'");
                }
            }
        }

        private void QueryAllValues(StreamWriter csvFile, string path)
        {
            using (var key = OpenRegistryKey(_registry64, path))
            {
                if(key != null)
                {
                    foreach(var valueName in key.GetValueNames())
                    {
                        AddSingleValue(csvFile, key, valueName);
                    }
                }
                else
                {
                    log.LogError("Unable to open registry key '" + path + "'");
                }
            }
        }


        // NOTE: public for unit testing
        public static void QueryChildren(StreamWriter csvFile, bool isRegistry64, string path, bool withSubKeys)
        {
            // Takes the registry view as a parameter because the method is static, so recursion
            // and direct calls need no instance.
            using (var key = OpenRegistryKey(isRegistry64, path))
            {
                if (key == null)
                {
                    log.LogError($"Unable to open registry key '{path}'");
                    return;
                }

                if(key.SubKeyCount > 0)
                {
                    var subKeyNames = key.GetSubKeyNames();
                    foreach(var subKeyName in subKeyNames)
                    {
                        using (var subKey = key.OpenSubKey(subKeyName))
                        {
                            if (subKey == null)
                            {
                                log.LogError("Unable to open sub key '" + subKeyName + "' of registry key '" + path + "'");
                                continue;
                            }

                            // For each direct subkey, its values are written, or one "(empty)" row
                            // if it has none.
                            if(subKey.ValueCount > 0)
                            {
                                foreach(var valueName in subKey.GetValueNames())
                                {
                                    AddSingleValue(csvFile, subKey, valueName);
                                }
                            }
                            else
                            {
                                // add an empty line to note an empty key
                                AddEmptyKey(csvFile, subKey);
                            }

                            if (withSubKeys && subKey.SubKeyCount > 0)
                            {
                                // subKey.Name is the full path beginning with the hive name, so it
                                // can be reopened through OpenRegistryKey in the same view.
                                QueryChildren(csvFile, isRegistry64, subKey.Name, true);
                            }
                        }

                    }
                }
            }
        }


        /// <summary>
        /// Pre-order walk: the key's own values, or its "(empty)" row, come before the rows of its
        /// subkeys, and each subtree is written in full before the next sibling.
        /// </summary>
        private static void AddSubtree_Recursive(StreamWriter csvFile, RegistryKey parentKey)
        {
            if (parentKey.ValueCount > 0)
            {
                foreach (var valueName in parentKey.GetValueNames())
                {
                    AddSingleValue(csvFile, parentKey, valueName);
                }
            }
            else
            {
                // add an empty line to note an empty key
                AddEmptyKey(csvFile, parentKey);
            }

            foreach (var subKeyName in parentKey.GetSubKeyNames())
            {
                using (var subKey = parentKey.OpenSubKey(subKeyName))
                {
                    // A subkey that cannot be opened is logged and skipped, so its siblings are
                    // still written.
                    if (subKey == null)
                    {
                        log.LogError("Unable to open sub key '" + subKeyName + "' of registry key '" + parentKey.Name + "'");
                        continue;
                    }

                    AddSubtree_Recursive(csvFile, subKey);
                }
            }
        }

        private void QuerySubtree(StreamWriter csvFile, string path)
        {
            using (var key = OpenRegistryKey(_registry64, path))
            {
                if (key != null)
                {
                    AddSubtree_Recursive(csvFile, key);
                }
                else
                {
                    log.LogError("Unable to open registry key '" + path + "'");
                }
            }

        }

        private static RegistryKey OpenRegistryKey(bool isRegistry64, string path)
        {
            // The first backslash-separated part names the hive, matched without case, and the
            // rest is rejoined as the subkey path; "hkey_local_machine\SOFTWARE\Example" opens
            // SOFTWARE\Example under LocalMachine, while an unknown hive throws.
            var pathParts = path.Split('\\');

            RegistryHive hive;
            switch (pathParts[0].ToUpperInvariant())
            {
                case "HKEY_CLASSES_ROOT": hive = RegistryHive.ClassesRoot; break;
                case "HKEY_CURRENT_USER": hive = RegistryHive.CurrentUser; break;
                case "HKEY_LOCAL_MACHINE": hive = RegistryHive.LocalMachine; break;
                case "HKEY_USERS": hive = RegistryHive.Users; break;
                case "HKEY_CURRENT_CONFIG": hive = RegistryHive.CurrentConfig; break;
                default: throw new ApplicationException($"Unsupported registry hive {pathParts[0]}");
            }

            // On 64-bit Windows the view decides whether the native keys or the 32-bit redirected
            // keys are read.
            var key = RegistryKey.OpenBaseKey(hive, isRegistry64 ? RegistryView.Registry64 : RegistryView.Registry32);
            var subKey = string.Join("\\", pathParts, 1, pathParts.Length - 1);

            // Yields null when the subkey does not exist; callers log that case instead of
            // throwing.
            return key.OpenSubKey(subKey);
        }

        /// <summary>
        /// Reads the Enabled value under HKEY_LOCAL_MACHINE\regPath in the process's default view.
        /// A missing or non-integer Enabled counts as enabled, and an integer counts only when it
        /// equals 1, so 0 or 2 give false. defaultValue is returned only when the key cannot be
        /// opened or reading it throws.
        /// </summary>
        public static bool CheckIfFeatureEnabled(string regPath, bool defaultValue)
        {
            try
            {
                using (var regKey = Registry.LocalMachine.OpenSubKey(regPath))
                {
                    if (regKey != null)
                    {
                        var enabledObject = regKey.GetValue("Enabled");
                        return !(enabledObject is int) || ((int)enabledObject == 1);
                    }
                }
            }
            catch (Exception e)
            {
                log.LogError($"Exception occurred during getting registry value for {regPath}. Error: {e}");
            }
            
            log.LogWarning($"Registry value for {regPath} not found! The default value is {defaultValue}");

            return defaultValue;
        }
    }
}
