/*
 * Adds the system hosts file to the diagnostics zip. The source path is built from the Windows
 * system folder, and the entry name is the OutputFolder attribute joined with "hosts". Any failure
 * is logged, and the task returns without throwing.
 */
using Microsoft.Extensions.Logging;
using ValteMex.DepInjectedClassWalker.Interfaces;
using ValteMex.Diags.Extensions.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    public class HostsFileTask : UniqueFileTask
    {
        #region LOGGING

        private static readonly ILogger log = global::ValteMex.DepInjectedClassWalker.IoC.Installer.GetLogger<HostsFileTask>();

        public class TaskMetadata : TaskMetadata<HostsFileTask>
        {
            public TaskMetadata(IPluginProvider pluginProvider) : base(pluginProvider) { }
            public override IEnumerable<TaskServiceKey> PluginKeys
                => new[]
                {
                new TaskServiceKey(
                    FileExtensionSettings.MachineDefinitionsExtension,
                     "hostsfile"),
                };
        }

        #endregion LOGGING

        private readonly String outputFolder;

        public HostsFileTask(XmlNode node) : base(node)
        {
            outputFolder = Task.GetAttribute(node, "OutputFolder", false);
        }


        public override void Run(IZipArchive zipStream, IDictionary<String, String> dupWatcher, IDictionary<String, Object> runtimeParams)
        {
            log.LogDebug("Collecting hosts.");

            try
            {
                string systemDir = Environment.GetFolderPath(Environment.SpecialFolder.System);
                // Joined with the system directory, the result is a path such as
                // "...\System32\drivers/etc/hosts". Windows accepts the mixed separators.
                string fileName = Path.Combine(systemDir, "drivers/etc/hosts");
                // The entry lands in the configured folder as "hosts", and dupWatcher is passed
                // through to the archive.
                zipStream.AddFile(fileName, Path.Combine(outputFolder, "hosts"), dupWatcher);
            }
            catch (Exception ex)
            {
                log.LogError($"Failed to collect hosts file. Error: {ex}");
                return;
            }
        }
    }
}
