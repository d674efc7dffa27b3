using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

using ValteMex.Logging;

using ICSharpCode.SharpZipLib.Zip;

using ValteMex.Diagnostics;
using ValteMex.Diagnostics.Tasks.Extension.NonTasks;
using ValteMex.Diags.Extensions.Common;
using ValteMex.Diags.Extensions.Common.Util;
using Task = ValteMex.Diagnostics.Task;
using ValteMex.Orion.Common;
using ValteMex.Pluggability.Contract;

namespace ValteMex.NTM.Diagnostics
{
	public class NTMAssemblyInfo : Task
	{
        public class TaskMetadata : TaskMetadata<NTMAssemblyInfo>
        {
            public TaskMetadata(IPluginProvider pluginProvider) : base(pluginProvider)
            {
            }

            public override IEnumerable<TaskServiceKey> PluginKeys
                => new[] { new TaskServiceKey(FileExtensionSettings.MachineDefinitionsExtension, nameof(NTMAssemblyInfo)) };
        }
        private static readonly Log log = new Log();
        private readonly string description;
        private readonly string outputFile;

        public NTMAssemblyInfo(XmlNode node)
        {
            description = GetAttribute(node, "Description", false);
            outputFile = GetAttribute(node, "OutputFile", false);
        }

        public override string Description
        {
            get
            {
                return description;
            }
        }

        private static void SearchForDlls(string rootpath, StreamWriter csvFile)
        {
            IEnumerable<AssemblyInfoHelper.AssemblyVersionData> packageAssemblies =
                AssemblyInfoHelper.GetAssemblyInfoEx(rootpath);

            WriteAssemblyInfo(rootpath, packageAssemblies, csvFile);

            string[] childs;
            try
            {
                childs = Directory.GetDirectories(rootpath);
            }
            catch (DirectoryNotFoundException)
            {
                return;
            }

            foreach (var child in childs)
            {
                SearchForDlls(child, csvFile);
            }
        }

        private static void GetAssemblyInfo(StreamWriter csvFile)
        {
            csvFile.WriteLine("File, FileVersion, Created, LinkerTimestamp, AssemblyVersion");
            SearchForDlls(System.IO.Path.GetDirectoryName(
                System.Reflection.Assembly.GetExecutingAssembly().Location),
                csvFile);
        }

        private static void AddCsvEntry(StreamWriter csvFile, string s)
        {
            csvFile.Write(DiagnosticsHelper.EscapeCsvString(s) + ",");
        }

        static void WriteAssemblyInfo(string rootFolder, IEnumerable<AssemblyInfoHelper.AssemblyVersionData> bins, StreamWriter csvFile)
        {
            if (bins != null && bins.Any())
            {
                AddCsvEntry(csvFile, "Root Folder");
                AddCsvEntry(csvFile, rootFolder);
                csvFile.WriteLine();

                foreach (var assemblyInfo in bins)
                {
                    AddCsvEntry(csvFile, assemblyInfo.Name);
                    AddCsvEntry(csvFile, assemblyInfo.FileVersion);
                    AddCsvEntry(csvFile, assemblyInfo.Created.ToString(CultureInfo.InvariantCulture.DateTimeFormat));
                    AddCsvEntry(csvFile, assemblyInfo.LinkerTimestamp.ToString(CultureInfo.InvariantCulture.DateTimeFormat));
                    AddCsvEntry(csvFile, assemblyInfo.AssemblyVersion);

                    csvFile.WriteLine();
                }
            }
        }

        public override void Run(ZipOutputStream zipStream, IDictionary<string, string> dupWatcher)
        {
            log.Debug("Getting using assemblies versions...");
            string tempFile = System.IO.Path.GetTempFileName();
            try
            {
                using (StreamWriter writer = new StreamWriter(File.Open(tempFile, FileMode.OpenOrCreate), System.Text.Encoding.UTF8))
                {
                    GetAssemblyInfo(writer);
                }
                this.AddFileToZip(tempFile, this.outputFile, zipStream);
            }
            catch (Exception ex)
            {
                log.Error("Failed to get using assemblies versions...", ex);
            }
            finally
            {
                try
                {
                    File.Delete(tempFile);
                }
                catch { }
            }
        }
    }
}
