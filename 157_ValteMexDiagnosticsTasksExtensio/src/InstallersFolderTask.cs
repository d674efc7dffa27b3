/*
 * Lists every file under a source folder together with its product version and adds the listing to
 * the diagnostics zip as a text entry. The folder path may contain environment variables, and it
 * is searched recursively. Versions of .msi packages are read from the package's Property table,
 * and versions of other files from their version resource. A failure at any point, including with
 * a single file, is logged, and the whole listing is abandoned.
 */
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Extensions.Logging;
using ValteMex.DepInjectedClassWalker.Interfaces;
using ValteMex.Diags.Extensions.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    public class InstallersFolderTask : UniqueFileTask
    {
        #region LOGGING

        private static readonly ILogger log = global::ValteMex.DepInjectedClassWalker.IoC.Installer.GetLogger<InstallersFolderTask>();

        public class TaskMetadata : TaskMetadata<InstallersFolderTask>
        {
            public TaskMetadata(IPluginProvider pluginProvider) : base(pluginProvider) { }
            public override IEnumerable<TaskServiceKey> PluginKeys
                => new[]
                {
                new TaskServiceKey(
                    FileExtensionSettings.MachineDefinitionsExtension,
                     "installersfolder"),
                };
        }

        #endregion LOGGING

        private readonly String outputFile;
        private readonly String sourceFolder;

        public InstallersFolderTask(XmlNode node) : base(node)
        {
            outputFile = Task.GetAttribute(node, "OutputFile", false);
            sourceFolder = Task.GetAttribute(node, "SourceFolder", false);
        }

        public override void Run(IZipArchive zipStream, IDictionary<String, String> dupWatcher, IDictionary<String, Object> runtimeParams)
        {
            log.LogDebug("Collecting installer data.");

            try
            {
                // A folder such as "%ProgramData%\Setup" is expanded before the search.
                string fullPath = Environment.ExpandEnvironmentVariables(sourceFolder);

                var files = Directory.GetFiles(fullPath, "*", SearchOption.AllDirectories).ToList();
                // Sorting with the default string comparer keeps the listing order stable from run
                // to run.
                files.Sort();

                StringBuilder sb = new StringBuilder("Contents of $" + fullPath);
                sb.AppendLine();

                foreach (var file in files)
                {
                    string version;
                    string extension = Path.GetExtension(file);
                    // The extension must match ".msi" exactly, including case. Any other spelling
                    // goes to the file-version branch.
                    if (extension != null && extension.Equals(".msi"))
                    {
                        using (var database = new Database(file))
                        {
                            // The query text is formatted with "ProductVersion", so it reads the
                            // ProductVersion row of the Property table. A missing row or a
                            // non-string result leaves version null.
                            version = database.ExecuteScalar("SELECT Value FROM Property WHERE Property = '{0}'", "ProductVersion") as string;
                        }
                    }
                    else
                    {
                        // A file without a version resource gives a null ProductVersion, and the
                        // line then ends after the comma.
                        version = FileVersionInfo.GetVersionInfo(file).ProductVersion;
                    }
                    sb.AppendLine(file + ", " + version);
                }

                // The listing goes into a new temp file, which is then added to the archive under
                // outputFile.
                var fileName = Path.GetTempFileName();
                using (var writer = new StreamWriter(fileName))
                {
                    writer.Write(sb.ToString());
                }

                zipStream.AddFile(fileName, outputFile, dupWatcher);
            }
            catch (Exception ex)
            {
                log.LogError($"Failed to collect installer data. Error: {ex}");
                return;
            }
        }
    }
}
