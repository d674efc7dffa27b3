/*
 * Copies the Windows hosts file into the diagnostics archive as "hosts" inside the folder named by
 * the OutputFolder attribute, passing the duplicate tracker on to the archive. Any failure is
 * logged instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Microsoft.Extensions.Logging;
using ValteMex.Diags.Extensions.Common;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    public class HostsFileTask : UniqueFileTask
    {
		private static readonly ILogger log = ValteMex.Pluggability.IoC.Installer.GetLogger<HostsFileTask>();
        private readonly string outputFolder;

        public HostsFileTask(XmlNode node) : base(node)
        {
            outputFolder = GetAttribute(node, "OutputFolder", false);
        }

        #region ITask Members

        public override void Run(IZipArchive zipStream, IDictionary<string, string> dupWatcher, IDictionary<string, object> runtimeParams)
        {
            log.LogDebug("Collecting hosts.");

            try
            {
                // The path is built from the system directory: C:\Windows\System32 gives
                // C:\Windows\System32\drivers/etc/hosts, and Windows accepts the mixed separators.
                var fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System),
                                            "drivers/etc/hosts");

                zipStream.AddFile(fileName, Path.Combine(outputFolder, "hosts"), dupWatcher);
            }
            catch (Exception e)
            {
                // Errors such as a missing or unreadable hosts file are only logged, so the task
                // adds nothing and returns normally.
                log.LogError(String.Format("Failed to collect hosts file. Error: {0}", e));
            }
        }

        public class TaskMetadata : TaskMetadata<HostsFileTask>
        {
            public TaskMetadata(ValteMex.Pluggability.Contract.IPluginProvider pluginProvider) : base(pluginProvider)
            {
            }

            public override IEnumerable<TaskServiceKey> PluginKeys
            {
                get
                {
                    return new[] {
                    new TaskServiceKey(FileExtensionSettings.MachineDefinitionsExtension, "hostsfile")
                };
                }
            }
        }

        #endregion
    }
}
