/*
 * Collects .NET assembly details from the Windows folder and from its Microsoft.NET subfolder into
 * a CSV file, then adds that file to the diagnostics zip. Run writes to a temp file.
 * GetAssemblyInfo writes the header and scans both roots through SearchForDlls, and
 * WriteAssemblyInfo turns each sorted entry into one row. Any failure is logged and not thrown,
 * and the temp file is deleted in every case.
 */
using Microsoft.Extensions.Logging;
using ValteMex.Diagnostics.Tasks.Extension.NonTasks;
using ValteMex.Diags.Extensions.Common;
using ValteMex.Diags.Extensions.Common.Util;
using ValteMex.Pluggability.Contract;
using ValteMex.Pluggability.IoC;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    public class NetAssemblyInfoTask : Task
    {
        public class TaskMetadata : TaskMetadata<NetAssemblyInfoTask>
        {
            public TaskMetadata(IPluginProvider pluginProvider) : base(pluginProvider)
            {
            }

            public override IEnumerable<TaskServiceKey> PluginKeys
                => new[] { new TaskServiceKey(FileExtensionSettings.MachineDefinitionsExtension, "netassemblyinfo") };
        }
        private static readonly ILogger log = Installer.GetLogger<NetAssemblyInfoTask>();

        private readonly string outputFile;

        public NetAssemblyInfoTask(XmlNode node) : base(node)
        {
            // The name the CSV gets inside the zip; the data is written to a temp path first and
            // stored under this name.
            this.outputFile = GetAttribute(node, "OutputFile");
        }

        private static void SearchForDlls(string rootPath, StreamWriter csvFile)
        {
            // get binary info from all DLLs in the path
            var bins = AssemblyInfoHelper.GetNetAssemblyInfoEx(rootPath);
            WriteAssemblyInfo(bins, csvFile);
        }

        private static void GetAssemblyInfo(StreamWriter csvFile)
        {
            csvFile.WriteLine("Parameter, Value, Info1, Info2");
            // Falls back to the special-folder lookup when the SystemRoot variable is not set in
            // the process environment.
            string systemRoot = Environment.GetEnvironmentVariable("SystemRoot") ?? Environment.GetFolderPath(Environment.SpecialFolder.Windows);

            SearchForDlls(systemRoot, csvFile);
            // Each call builds and writes its own sorted dictionary, so rows from this folder come
            // after all rows from the first scan rather than being sorted together with them.
            SearchForDlls(Path.Combine(systemRoot, "Microsoft.NET"), csvFile);
        }

        private static void WriteAssemblyInfo(SortedDictionary<string, Tuple<string, string>[]> bins, StreamWriter csvFile)
        {
            if (bins != null && bins.Count > 0)
            {
                // Rows come out in key order because the dictionary is sorted. Each row is the key
                // followed by the second item of every tuple; the first tuple items are not
                // written.
                foreach (KeyValuePair<string, Tuple<string, string>[]> kvp in bins)
                {
                    csvFile.AddCsvEntry(kvp.Key);

                    foreach (Tuple<string, string> info in kvp.Value)
                    {
                        csvFile.AddCsvEntry(info.Item2);
                    }

                    csvFile.WriteLine();
                }
            }
        }

        public override void Run(IZipArchive zipStream, IDictionary<string, string> dupWatcher, IDictionary<string, object> runtimeParams)
        {
            log.LogDebug("Getting GAC assemblies versions...");
            string tempFile = Path.GetTempFileName();
            try
            {
                using (StreamWriter csvFile = new StreamWriter(File.Open(tempFile, FileMode.OpenOrCreate), Encoding.UTF8))
                {
                    GetAssemblyInfo(csvFile);
                }
                // Reached only after the using block has closed the writer, so the file is
                // complete when it is added.
                zipStream.AddFile(tempFile, this.outputFile);
            }
            catch (Exception ex)
            {
                log.LogError($"Failed to get GAC assemblies versions... Error: {ex}");
            }
            finally
            {
                this.DeleteFile(tempFile, log);
            }
        }
    }
}
