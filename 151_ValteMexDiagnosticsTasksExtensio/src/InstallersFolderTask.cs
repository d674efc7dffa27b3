/*
 * Lists every file under a folder, recursively and sorted, with its product version, and adds the
 * listing to the diagnostics archive as a text file. Environment variables in the folder path are
 * expanded first. Versions of .msi packages come from the package's Property table, and all other
 * files use their version resource. Any error, including a single unreadable file, aborts the
 * whole listing and is only logged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Extensions.Logging;
using ValteMex.Diags.Extensions.Common;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    public class InstallersFolderTask : UniqueFileTask
    {
        private static readonly ILogger log = ValteMex.Pluggability.IoC.Installer.GetLogger<InstallersFolderTask>();
        private readonly string outputFile;
        private readonly string sourceFolder;

        public InstallersFolderTask(XmlNode node) : base(node)
        {
            outputFile = GetAttribute(node, "OutputFile", false);
            sourceFolder = GetAttribute(node, "SourceFolder", false);
        }

        public override void Run(IZipArchive zipStream, IDictionary<string, string> dupWatcher, IDictionary<string, object> runtimeParams)
        {
            log.LogDebug("Collecting installer data.");

            try
            {
                var expandedFolderName = Environment.ExpandEnvironmentVariables(sourceFolder);
                // GetFiles throws when the expanded folder does not exist; the catch then logs the
                // error and adds nothing.
                var files = Directory.GetFiles(expandedFolderName, "*", SearchOption.AllDirectories).ToList();

                files.Sort();
                // The listing starts with "Contents of $" plus the expanded folder, then has one
                // "path, version" line per file, such as "C:\Inst\a.msi, 2.1.0".
                var installersBuilder = new StringBuilder("Contents of $" + expandedFolderName);
                installersBuilder.AppendLine();
                foreach (var fullFilePath in files)
                {
                    String version;
                    var extension = Path.GetExtension(fullFilePath);
                    // The comparison is case-sensitive, so a file ending in ".MSI" goes through
                    // FileVersionInfo instead.
                    if (extension != null && extension.Equals(".msi"))
                    {
                        using (var msi = new Database(fullFilePath))
                        {
                            version = msi.ExecuteScalar("SELECT Value FROM Property WHERE Property = '{0}'", "ProductVersion") as string;
                        }
                    }
                    else
                    {
                        // ProductVersion is null for files without a version resource, which
                        // leaves the line ending in ", ".
                        version = FileVersionInfo.GetVersionInfo(fullFilePath).ProductVersion;
                    }

                    installersBuilder.AppendLine(fullFilePath + ", " + version);
                }

                var tempFile = Path.GetTempFileName();
                using (var sw = new StreamWriter(tempFile))
                {
                    sw.Write(installersBuilder.ToString());
                }

                zipStream.AddFile(tempFile, outputFile, dupWatcher);
            }
            catch (Exception e)
            {
                log.LogError(String.Format("Failed to collect installer data. Error: {0}", e));
            }
        }

        public class TaskMetadata : TaskMetadata<InstallersFolderTask>
        {
            public TaskMetadata(ValteMex.Pluggability.Contract.IPluginProvider pluginProvider) : base(pluginProvider)
            {
            }

            public override IEnumerable<TaskServiceKey> PluginKeys
            {
                get
                {
                    return new[] {
                    new TaskServiceKey(FileExtensionSettings.MachineDefinitionsExtension, "installersfolder")
                };
                }
            }
        }
    }
}
