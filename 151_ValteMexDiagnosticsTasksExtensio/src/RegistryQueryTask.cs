/*
 * Reads part of the Windows registry, chosen by a path and a query mode from the task's XML node,
 * and stores the result as a CSV file in the diagnostics zip. The constructor parses the mode, the
 * optional value name and the registry view. Run opens a temp file and dispatches to one query
 * method per mode. Each query resolves its path through OpenRegistryKey and writes key name, value
 * name and value rows through AddSingleValue or AddEmptyKey. An exception during a query is logged
 * by Run, and then no file is added.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using ValteMex.Diags.Extensions.Common;
using ValteMex.Pluggability.Contract;
using ValteMex.Pluggability.IoC;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    public class RegistryQueryTask : Task
    {
        public class TaskMetadata : TaskMetadata<RegistryQueryTask>
        {
            public TaskMetadata(IPluginProvider pluginProvider) : base(pluginProvider)
            {
            }

            public override IEnumerable<TaskServiceKey> PluginKeys
                => new[] { new TaskServiceKey(FileExtensionSettings.MachineDefinitionsExtension, "registry") };
        }
        private static readonly ILogger log = Installer.GetLogger<RegistryQueryTask>();

        /// <summary>
        /// SingleValue reads one named value and Values reads every value of the key. Children
        /// reads the values of each direct subkey, and Subtree reads the key itself and every
        /// descendant.
        /// </summary>
        private enum QueryModes
        {
            SingleValue,
            Values,
            Children,
            Subtree
        }

        private readonly string outputFile;
        private readonly string regKeyPath;
        private readonly string regKeyValueName;
        private readonly QueryModes queryMode;
        private readonly bool _registry64;

        public RegistryQueryTask(XmlNode node) : base(node)
        {
            this.outputFile = GetAttribute(node, "OutputFile");

            try
            {
                // Parsing ignores case, so "subtree" works as well as "Subtree". A missing or
                // unknown name falls back to Values instead of failing construction.
                this.queryMode = (QueryModes)Enum.Parse(typeof(QueryModes), GetAttribute(node, "QueryMode"), true);
            }
            catch (Exception ex)
            {
                log.LogError($"Unable to parse 'QueryMode' attribute value - setting to 'Values'. Error: {ex}");
                this.queryMode = QueryModes.Values;
            }

            if (this.queryMode == QueryModes.SingleValue)
            {
                // ValueName is read only for SingleValue; in the other modes regKeyValueName stays
                // null.
                this.regKeyValueName = GetAttribute(node, "ValueName");
            }

            // True selects the 64-bit registry view and false the 32-bit view when keys are opened
            // in OpenRegistryKey.
            _registry64 = GetAttributeAsBool(node, "Registry64", true);
            // The key path is the element's text, such as HKEY_LOCAL_MACHINE\SOFTWARE\Example,
            // with the full hive name first.
            this.regKeyPath = node.InnerText;
        }

        public override void Run(IZipArchive zipStream, IDictionary<string, string> dupWatcher, IDictionary<string, object> runtimeParams)
        {
            log.LogDebug("Querying system registry: " + this.Description);
            string tempFile = null;
            try
            {
                tempFile = Path.GetTempFileName();
                using (StreamWriter csvFile = new StreamWriter(File.Open(tempFile, FileMode.OpenOrCreate), Encoding.UTF8))
                {
                    // No header row is written. Every mode writes lines of key name, value name
                    // and value.
                    switch (this.queryMode)
                    {
                        case QueryModes.SingleValue:
                            this.QuerySingleValue(csvFile, regKeyPath, regKeyValueName);
                            break;
                        case QueryModes.Values:
                            this.QueryAllValues(csvFile, regKeyPath);
                            break;
                        case QueryModes.Children:
                            QueryChildren(csvFile, _registry64, regKeyPath, false);
                            break;
                        case QueryModes.Subtree:
                            QuerySubtree(csvFile, regKeyPath);
                            break;
                        default:
                            log.LogError("Unsupported QueryMode '" + Enum.GetName(typeof(QueryModes), this.queryMode) + "'");
                            break;
                    }
                    csvFile.Flush();
                }
                // A key that cannot be opened is only logged by the query methods, so an empty
                // file is still added here. An exception instead jumps to the catch, and nothing
                // is added.
                zipStream.AddFile(tempFile, this.outputFile);
            }
            catch (Exception ex)
            {
                log.LogError($"Failed to query the system registry ({Description}). Error: {ex}");
            }
            finally
            {
                if (tempFile != null)
                {
                    this.DeleteFile(tempFile, log);
                }
            }
        }

        private static void AddSingleValue(StreamWriter csvFile, RegistryKey key, string valueName)
        {
            try
            {
                // A value name that does not exist makes GetValue return null, and that value is
                // written as "(null)" rather than failing.
                object queryVal = key.GetValue(valueName);
                string value = queryVal != null ? RegistryValueToString(queryVal, key.GetValueKind(valueName)) : "(null)";
                csvFile.WriteLine("{0},{1},{2}", key.Name, valueName, value);
            }
            catch
            {
                log.LogError("Failed to obtain registry key value. Key: '" + key.Name + "' ValueName: '" + valueName + "'");
                // Rethrowing means one unreadable value stops the whole query; Run then logs the
                // error and adds no file.
                throw;
            }
        }

        private static string RegistryValueToString(object value, RegistryValueKind valueKind)
        {
            switch (valueKind)
            {
                case RegistryValueKind.Binary:
                    // Binary data becomes uppercase hex with no separators; for example, bytes
                    // 0x01 0xAB become "01AB".
                    return BitConverter.ToString((byte[])value).Replace("-", string.Empty);
                case RegistryValueKind.MultiString:
                    // The strings of a multi-string value are joined with line breaks, so such a
                    // value spans several lines of the output file.
                    return string.Join(Environment.NewLine, (string[])value);
                default:
                    // Other kinds, such as DWORD or string values, use the object's own ToString;
                    // a DWORD is written in decimal.
                    return value.ToString();
            }
        }

        private static void AddEmptyKey(StreamWriter csvFile, RegistryKey key)
        {
            // Writes one row for a key with no values so that the key still appears in the output.
            csvFile.WriteLine("{0},{1},{2}", key.Name, "(empty)", "(null)");
        }

        /// <summary>
        /// Query single registry value (e.g. C:\WINDOWS\system32\CmdIAsm.exe, ExpandStringValue, C:\Windows\system32\RegSvr32.exe /i:"PostWizardCmdLine")
        /// </summary>
        private void QuerySingleValue(StreamWriter csvFile, string path, string valueName)
        {
            // A null key means the path did not resolve. That case is logged and writes no rows.
            using (RegistryKey key = OpenRegistryKey(_registry64, path))
            {
                if (key != null)
                {
                    // obtain key value
                    AddSingleValue(csvFile, key, valueName);
                }
                else
                {
                    log.LogError("Unable to open registry key '" + path + "'");
                }
            }
        }

        /// <summary>
        /// Query all values of the registry key.
        /// </summary>
        private void QueryAllValues(StreamWriter csvFile, string path)
        {
            using (RegistryKey key = OpenRegistryKey(_registry64, path))
            {
                if (key != null)
                {
                    // obtain key value names
                    string[] valueNames = key.GetValueNames();

                    // loop through value names
                    foreach (string valueName in valueNames)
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

        /// <summary>
        /// Query children of the registry key.
        /// </summary>
        public static void QueryChildren(StreamWriter csvFile, bool isRegistry64, string path, bool withSubKeys)
        {
            // Unlike Subtree, the values of the key at path itself are not written, only those of
            // its subkeys.
            using (RegistryKey key = OpenRegistryKey(isRegistry64, path))
            {
                if (key != null)
                {
                    // loop through each registry key
                    if (key.SubKeyCount > 0)
                    {
                        string[] subKeys = key.GetSubKeyNames();
                        foreach (var subKey in subKeys)
                        {
                            using (var subRegKey = key.OpenSubKey(subKey))
                            {
                                if (subRegKey != null)
                                {
                                    if (subRegKey.ValueCount > 0)
                                    {
                                        // obtain key value names
                                        string[] valueNames = subRegKey.GetValueNames();

                                        // loop through value names
                                        foreach (string valueName in valueNames)
                                        {
                                            AddSingleValue(csvFile, subRegKey, valueName);
                                        }
                                    }
                                    else
                                    {
                                        // A subkey without values still gets an "(empty)" row, so
                                        // every direct child appears at least once.
                                        AddEmptyKey(csvFile, subRegKey);
                                    }

                                    //Now get the keys too
                                    if (withSubKeys && subRegKey.SubKeyCount > 0)
                                    {
                                        // Recursion passes the subkey's full name, which begins
                                        // with the hive name, so OpenRegistryKey can parse it
                                        // again. Run passes false for withSubKeys, so Children
                                        // mode stays one level deep.
                                        QueryChildren(csvFile, isRegistry64, subRegKey.Name, true);
                                    }

                                }
                                else
                                {
                                    log.LogError("Unable to open sub key '" + subKey + "' of registry key '" + path + "'");
                                }
                            }
                        }
                    }
                }
                else
                {
                    log.LogError($"Unable to open registry key '{path}'");
                }
            }
        }

        /// <summary>
        /// Recursively adds subtree of the parent key.
        /// </summary>
        private static void AddSubtree_Recursive(StreamWriter csvFile, RegistryKey parentKey)
        {
            // query current key
            if (parentKey.ValueCount > 0)
            {
                // obtain key value names
                string[] valueNames = parentKey.GetValueNames();

                // loop through value names
                foreach (string valueName in valueNames)
                {
                    AddSingleValue(csvFile, parentKey, valueName);
                }
            }
            else
            {
                AddEmptyKey(csvFile, parentKey);
            }

            // recursively query children
            string[] subKeys = parentKey.GetSubKeyNames();
            foreach (var subKey in subKeys)
            {
                using (RegistryKey subRegKey = parentKey.OpenSubKey(subKey))
                {
                    if (subRegKey != null)
                    {
                        AddSubtree_Recursive(csvFile, subRegKey);
                    }
                    else
                    {
                        // A subkey that cannot be opened is logged and skipped, and the walk
                        // continues with its siblings.
                        log.LogError("Unable to open sub key '" + subKey + "' of registry key '" + parentKey.Name + "'");
                    }
                }
            }
        }

        /// <summary>
        /// Query subtree of the registry key.
        /// </summary>
        private void QuerySubtree(StreamWriter csvFile, string path)
        {
            using (RegistryKey key = OpenRegistryKey(_registry64, path))
            {
                if (key != null)
                {
                    // query subtree of current key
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
            const char delimiter = '\\';
            // Example: "HKEY_CURRENT_USER\Software\Example" splits into the hive name and two path
            // segments; the hive name is matched without regard to case.
            string[] pathItems = path.Split(delimiter);

            RegistryHive hive;
            switch (pathItems[0].ToUpperInvariant())
            {
                case "HKEY_CLASSES_ROOT":
                    hive = RegistryHive.ClassesRoot;
                    break;
                case "HKEY_CURRENT_USER":
                    hive = RegistryHive.CurrentUser;
                    break;
                case "HKEY_LOCAL_MACHINE":
                    hive = RegistryHive.LocalMachine;
                    break;
                case "HKEY_USERS":
                    hive = RegistryHive.Users;
                    break;
                case "HKEY_CURRENT_CONFIG":
                    hive = RegistryHive.CurrentConfig;
                    break;
                default:
                    // Short forms such as HKLM are not matched. They make the query throw, and Run
                    // logs the exception.
                    throw new ApplicationException(string.Format("Unsupported registry hive {0}", pathItems[0]));
            }

            // The view decides whether the 64-bit registry or the redirected 32-bit registry is
            // read.
            RegistryKey hiveKey = RegistryKey.OpenBaseKey(hive, isRegistry64 ? RegistryView.Registry64 : RegistryView.Registry32);
            // Rejoins every segment after the hive, giving "Software\Example" for the example
            // above. OpenSubKey returns null when the key does not exist, and callers check for
            // that.
            string regKeyPath = string.Join(delimiter.ToString(), pathItems, 1, pathItems.Length - 1);
            return hiveKey.OpenSubKey(regKeyPath);
        }

        public static bool CheckIfFeatureEnabled(string regPath, bool defaultValue)
        {
            try
            {
                // Always reads HKEY_LOCAL_MACHINE in the process's default view, independent of
                // the Registry64 setting.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(regPath))
                {
                    if (key != null)
                    {
                        var val = key.GetValue("Enabled");
                        // Enabled counts as on unless it is a DWORD other than 1. A value of 1
                        // gives true, 0 gives false, and a missing or non-DWORD value gives true.
                        return !(val is int) || (int)val == 1;
                    }
                }
            }
            catch (Exception ex)
            {
                log.LogError($"Exception occurred during getting registry value for {regPath}. Error: {ex}");
            }
            // Reached only when the key is missing or reading it threw; only then is the default
            // returned.
            log.LogWarning($"Registry value for {regPath} not found! The default value is {defaultValue}");
            return defaultValue;
        }
    }
}
