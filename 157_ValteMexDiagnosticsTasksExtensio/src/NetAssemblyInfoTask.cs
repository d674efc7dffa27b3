/*
 * Collects .NET assembly version details from the Windows folder and its Microsoft.NET subfolder
 * into a CSV file for the diagnostics archive. Run opens a temporary file, and GetAssemblyInfo
 * writes the header and calls SearchForDlls for each folder. SearchForDlls gets a sorted
 * name-to-versions map from AssemblyInfoHelper and writes it through WriteAssemblyInfo. The writer
 * is disposed before AddFile so all text is flushed, and finally removes the temp file after
 * success or failure.
 */
using Microsoft.Extensions.Logging;
using ValteMex.DepInjectedClassWalker;
using ValteMex.DepInjectedClassWalker.Interfaces;
using ValteMex.DepInjectedClassWalker.IoC;
using ValteMex.Diags.Extensions.Common;
using ValteMex.Diags.Extensions.Common.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using ValteMex.Diagnostics.Tasks.Extension.NonTasks;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    public class NetAssemblyInfoTask : Task
    {
        public class TaskMetadata : TaskMetadata<NetAssemblyInfoTask>
        {
            public TaskMetadata(IPluginProvider pluginProvider)
                : base(pluginProvider)
            {
            }
            public override IEnumerable<TaskServiceKey> PluginKeys
            {
                get
                {
                    return new[]
                    {
                        new TaskServiceKey(FileExtensionSettings.MachineDefinitionsExtension, "netassemblyinfo")
                    };
                }
            }
        }

        private static readonly ILogger log = Installer.GetLogger<NetAssemblyInfoTask>();
        private readonly string outputFile;

        public NetAssemblyInfoTask(XmlNode node)
            : base(node)
        {
            outputFile = GetAttribute(node, "OutputFile", false);
        }

        /// <summary>
        /// searches in folder for duplicates
        /// </summary>
        /// <param name="rootPath">source folder</param>
        /// <param name="csvFile">destination CSV file to which the results should be output to</param>
        private static void SearchForDlls(string rootPath, StreamWriter csvFile)
        {
            var bins = AssemblyInfoHelper.GetNetAssemblyInfoEx(rootPath);

            // write results to CSV
            WriteAssemblyInfo(bins, csvFile);              
        }

        private static void GetAssemblyInfo(StreamWriter csvFile)
        {
            csvFile.WriteLine("Parameter, Value, Info1, Info2");

            // SystemRoot is used when set; otherwise the Windows special folder supplies the path.
            string rootPath = Environment.GetEnvironmentVariable("SystemRoot")
                              ?? Environment.GetFolderPath(Environment.SpecialFolder.Windows);

            // search for assembly versions and duplicates in the Windows folder
            SearchForDlls(rootPath, csvFile);

            // search for assembly versions and duplicates in the Windows\Microsoft.NET
            SearchForDlls(Path.Combine(rootPath, @"Microsoft.NET"), csvFile);
        }

        /// <summary>
        /// Writes one row per assembly key: the key, then Item2 of each tuple, each through
        /// AddCsvEntry, then a line break. Rows follow SortedDictionary key order, and a null or
        /// empty map writes nothing.
        /// </summary>
        private static void WriteAssemblyInfo(SortedDictionary<string, Tuple<string, string>[]> bins, StreamWriter csvFile)
        {
            if (bins != null && bins.Count > 0)
            {
                // add Assembly version information
                foreach (var assemblyInfoLine in bins)
                {
                    // add dll info
                    DiagnosticsHelper.AddCsvEntry(csvFile, assemblyInfoLine.Key);
                    // add dll versions
                    foreach (var dllVersion in assemblyInfoLine.Value)
                    {
                        DiagnosticsHelper.AddCsvEntry(csvFile, dllVersion.Item2);
                    }
                    // new line
                    csvFile.WriteLine();
                }
            }
        }

        public override void Run(IZipArchive zipStream, IDictionary<string, string> dupWatcher, IDictionary<string, object> runtimeParams)
        {
            log.LogDebug("Getting GAC assemblies versions...");

            // Created outside try, so a failure here skips the catch below and propagates to the
            // caller.
            string tempFile = Path.GetTempFileName();
            try
            {
                using (var csvFile = new StreamWriter(File.Open(tempFile, FileMode.OpenOrCreate),
                    Encoding.UTF8))
                {
                    GetAssemblyInfo(csvFile);
                }

                zipStream.AddFile(tempFile, outputFile);
            }
            catch (Exception ex)
            {
                log.LogError($"Failed to get GAC assemblies versions... Error: {ex}");
            }
            finally
            {
                // Delete tempfile
                DeleteFile(tempFile, log);
            }
        }
    }
}
