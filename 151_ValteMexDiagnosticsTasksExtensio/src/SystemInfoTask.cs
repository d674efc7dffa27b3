/*
 * Diagnostics task that collects machine information into an archive. The nested TaskMetadata
 * registers it under a single plugin key, and the constructor keeps the OutputFile attribute. Run
 * copies the runtime's machine.config into the archive, then writes a CSV of system values to a
 * temporary file and adds it under the OutputFile name. GetSystemInformation fills the CSV with
 * operating system, CPU, memory and time zone values from EnvironmentInfoHelper. It then adds one
 * row per TLS and SSL protocol side, read from the local machine registry through
 * CheckFeatureEnabled.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using ValteMex.Diagnostics.Tasks.Extension.NonTasks;
using ValteMex.Diags.Extensions.Common;
using ValteMex.Diags.Extensions.Common.Util;
using ValteMex.Diags.Strings;
using ValteMex.Pluggability.Contract;
using ValteMex.Pluggability.IoC;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    public class SystemInfoTask : Task
    {
        /// <summary>
        /// Plugin metadata that exposes this task's lookup key to the plugin provider.
        /// </summary>
        public class TaskMetadata : TaskMetadata<SystemInfoTask>
        {
            public TaskMetadata(IPluginProvider pluginProvider) : base(pluginProvider)
            {
            }

            public override IEnumerable<TaskServiceKey> PluginKeys
            {
                get
                {
                    // The only key, pairing the machine definitions file extension with the name
                    // sysinfo.
                    yield return new TaskServiceKey(FileExtensionSettings.MachineDefinitionsExtension, "sysinfo");
                }
            }
        }

        private static readonly ILogger log = Installer.GetLogger<SystemInfoTask>();

        /// <summary>
        /// Archive entry name for the CSV, read once in the constructor and used by Run.
        /// </summary>
        private readonly string outputFile;

        /// <summary>
        /// Paths under HKEY_LOCAL_MACHINE end in a backslash, so appending ServerPart or ClientPart
        /// forms the subkey path; for example, TLS1_2RegistryKey + ServerPart names the TLS 1.2
        /// Server subkey.
        /// </summary>
        private const string TLS1_0RegistryKey = @"SYSTEM\CurrentControlSet\Control\SecurityProviders\SCHANNEL\Protocols\TLS 1.0\";
        private const string TLS1_1RegistryKey = @"SYSTEM\CurrentControlSet\Control\SecurityProviders\SCHANNEL\Protocols\TLS 1.1\";
        private const string TLS1_2RegistryKey = @"SYSTEM\CurrentControlSet\Control\SecurityProviders\SCHANNEL\Protocols\TLS 1.2\";
        private const string SSL2_0RegistryKey = @"SYSTEM\CurrentControlSet\Control\SecurityProviders\SCHANNEL\Protocols\SSL 2.0\";
        private const string SSL3_0RegistryKey = @"SYSTEM\CurrentControlSet\Control\SecurityProviders\SCHANNEL\Protocols\SSL 3.0\";
        private const string ServerPart = @"Server";
        private const string ClientPart = @"Client";
        /// <summary>
        /// Serves both as the registry value name that is read and as the CSV label written before
        /// its value.
        /// </summary>
        private const string DisabledByDefaultPart = @"DisabledByDefault";

        public SystemInfoTask(XmlNode node) : base(Resources.DIAGNCODE_VB1_4)
        {
            outputFile = GetAttribute(node, "OutputFile", false);
        }

        public override void Run(IZipArchive zipStream, IDictionary<string, string> dupWatcher, IDictionary<string, object> runtimeParams)
        {
            log.LogDebug("Getting system information");

            // Path.GetTempFileName creates an empty file, so OpenOrCreate opens it. The finally
            // block deletes it on every path, including failures.
            var tmpFileName = Path.GetTempFileName();
            try
            {
                // Path of the machine.config used by the running runtime. It is added before the
                // CSV, so a failure here skips the CSV and goes to the log.
                var srcPath = RuntimeEnvironment.SystemConfigurationFile;
                var fileName = Path.Combine("SystemInformation", "machine.config");

                zipStream.AddFile(srcPath, fileName);

                // The writer is disposed before AddFile, so all CSV text is flushed and the file
                // is closed when the archive reads it.
                using (var stream = new StreamWriter(File.Open(tmpFileName, FileMode.OpenOrCreate), Encoding.UTF8))
                {
                    GetSystemInformation(stream);
                }

                zipStream.AddFile(tmpFileName, outputFile);
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the caller gets whatever was added to the
                // archive instead of an exception.
                log.LogError($"Failed to get system information. Error: {ex}");
            }
            finally
            {
                DeleteFile(tmpFileName, log);
            }
        }

        /// <summary>
        /// Each row is written as cells through AddCsvEntry and ended by WriteLine. Environment
        /// rows have two cells, while protocol rows add a third and fourth cell when
        /// DisabledByDefault is present.
        /// </summary>
        private void GetSystemInformation(StreamWriter csvFile)
        {
            csvFile.WriteLine($"Parameter, Value");

            DiagnosticsHelper.AddCsvEntry(csvFile, "OSVersion");
            DiagnosticsHelper.AddCsvEntry(csvFile, EnvironmentInfoHelper.GetOSVersion());
            csvFile.WriteLine();

            DiagnosticsHelper.AddCsvEntry(csvFile, "CPUInformation");
            DiagnosticsHelper.AddCsvEntry(csvFile, EnvironmentInfoHelper.GetCPUName());
            csvFile.WriteLine();

            DiagnosticsHelper.AddCsvEntry(csvFile, "CurrentCPUUssage");
            DiagnosticsHelper.AddCsvEntry(csvFile, EnvironmentInfoHelper.GetCPUCurrentUssage());
            csvFile.WriteLine();

            DiagnosticsHelper.AddCsvEntry(csvFile, "TotalPhysicalMemory");
            DiagnosticsHelper.AddCsvEntry(csvFile, EnvironmentInfoHelper.GetPhysicalMemoryInfo());
            csvFile.WriteLine();

            DiagnosticsHelper.AddCsvEntry(csvFile, "FreePhysicalMemory");
            DiagnosticsHelper.AddCsvEntry(csvFile, EnvironmentInfoHelper.GetFreeVisiblePhysicalMemoryInfo());
            csvFile.WriteLine();

            DiagnosticsHelper.AddCsvEntry(csvFile, "FreeVirtualMemory");
            DiagnosticsHelper.AddCsvEntry(csvFile, EnvironmentInfoHelper.GetFreeVisibleVirtualMemoryInfo());
            csvFile.WriteLine();

            DiagnosticsHelper.AddCsvEntry(csvFile, "FreeSpaceInPagingFiles");
            DiagnosticsHelper.AddCsvEntry(csvFile, EnvironmentInfoHelper.GetFreeSpaceInPagingFilesInfo());
            csvFile.WriteLine();

            DiagnosticsHelper.AddCsvEntry(csvFile, "CurrentTimeZone");
            DiagnosticsHelper.AddCsvEntry(csvFile, EnvironmentInfoHelper.GetCurrentTimeZoneName());
            csvFile.WriteLine();

            // Each protocol side is checked with a default of true, so a missing or unreadable
            // subkey is reported as enabled.
            CheckRegistryFor("TLS 1.0 Server Enabled", TLS1_0RegistryKey + ServerPart, true, csvFile);
            CheckRegistryFor("TLS 1.0 Client Enabled", TLS1_0RegistryKey + ClientPart, true, csvFile);
            CheckRegistryFor("TLS 1.1 Server Enabled", TLS1_1RegistryKey + ServerPart, true, csvFile);
            CheckRegistryFor("TLS 1.1 Client Enabled", TLS1_1RegistryKey + ClientPart, true, csvFile);
            CheckRegistryFor("TLS 1.2 Server Enabled", TLS1_2RegistryKey + ServerPart, true, csvFile);
            CheckRegistryFor("TLS 1.2 Client Enabled", TLS1_2RegistryKey + ClientPart, true, csvFile);
            CheckRegistryFor("SSL 2.0 Server Enabled", SSL2_0RegistryKey + ServerPart, true, csvFile);
            CheckRegistryFor("SSL 2.0 Client Enabled", SSL2_0RegistryKey + ClientPart, true, csvFile);
            CheckRegistryFor("SSL 3.0 Server Enabled", SSL3_0RegistryKey + ServerPart, true, csvFile);
            CheckRegistryFor("SSL 3.0 Client Enabled", SSL3_0RegistryKey + ClientPart, true, csvFile);
        }

        /// <summary>
        /// Writes one row: the label, the resolved Enabled value and, only when DisabledByDefault
        /// was read, its label and value. For example, Enabled=0 and DisabledByDefault=1 give the
        /// cells label, False, DisabledByDefault and True.
        /// </summary>
        private static void CheckRegistryFor(string keyName, string key, bool defaultVal, StreamWriter csvFile)
        {
            DiagnosticsHelper.AddCsvEntry(csvFile, keyName);
            Tuple<bool, bool?> enabled = CheckFeatureEnabled(key, defaultVal);
            DiagnosticsHelper.AddCsvEntry(csvFile, enabled.Item1.ToString());

            if (enabled.Item2.HasValue)
            {
                DiagnosticsHelper.AddCsvEntry(csvFile, DisabledByDefaultPart);
                DiagnosticsHelper.AddCsvEntry(csvFile, enabled.Item2.Value.ToString());
            }

            csvFile.WriteLine();
        }

        /// <summary>
        /// Return tuple Item1-means, feature enabled/disabled.
        /// Item2 value of DisabledByDefault: has no value if the key is missing in the registry.
        /// </summary>
        /// <returns> Tuple of Enabled and DisabledByDefault values </returns>
        public static Tuple<bool, bool?> CheckFeatureEnabled(string regPath, bool defaultValue)
        {
            // Kept for the fallthrough return after a missing subkey or an exception.
            bool defaultResult = defaultValue;
            bool? disabledByDefault = null;
            try
            {
                // OpenSubKey returns null for a missing subkey, which falls through to the default
                // result.
                using (RegistryKey mRegistKey =
                           Registry.LocalMachine.OpenSubKey(regPath))
                {
                    if (mRegistKey != null)
                    {
                        object valDefault = mRegistKey.GetValue(DisabledByDefaultPart);
                        // Only integer (DWORD) data counts: 1 means true and any other integer
                        // false, while other data types leave the value unset.
                        if (valDefault is int intVal)
                        {
                            disabledByDefault = 1 == intVal;
                        }

                        object val = mRegistKey.GetValue(@"Enabled");
                        // An integer Enabled value decides the result: 1 gives true, 0 or 2 give
                        // false, and DisabledByDefault is passed along unchanged.
                        if (val is int intEnabled)
                        {
                            return new Tuple<bool, bool?>(1 == intEnabled, disabledByDefault);
                        }
                        // if the Enabled key does not exist and DisabledByDefault exists, the feature follows DisabledByDefault
                        if (!disabledByDefault.HasValue)
                        {
                            // Neither value is present, so with defaultValue true the result is
                            // (true, null).
                            log.LogWarning($"Registry value for {regPath} not found! The defualt value is {defaultValue}");
                            return new Tuple<bool, bool?>(defaultValue, disabledByDefault);
                        }
                        else
                        {
                            // DisabledByDefault alone decides here: 1 gives (false, true) and 0
                            // gives (true, false).
                            return new Tuple<bool, bool?>(!disabledByDefault.Value, disabledByDefault);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged, and the code falls through to the default return below.
                log.LogError($"Exception occurred during getting registry value for {regPath}.  Error: {ex}");
            }
            // Reached for a missing subkey or after an exception; disabledByDefault may already be
            // set if the failure came after it was read.
            log.LogWarning($"Registry value for {regPath} not found! The defualt value is {defaultValue}");
            return new Tuple<bool, bool?>(defaultResult, disabledByDefault);
        }
    }
}
