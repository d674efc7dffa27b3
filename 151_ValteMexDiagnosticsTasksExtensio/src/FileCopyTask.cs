/*
 * Thin wrapper over FileCopyTaskBase that lets task settings cap the age of collected log files.
 * Apply copies MaxLogDays into IgnoreLogFilesOlderThanDays, and Run hands that value to the base
 * copy routine, so Apply must run before Run for the limit to apply.
 */
using System.Collections.Generic;
using System.Xml;
using ValteMex.Diags.Extensions.Common;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    public class FileCopyTask : FileCopyTaskBase, IApplyTaskSettings
    {
        protected int ignoreLogFilesOlderThanDays;

        public int IgnoreLogFilesOlderThanDays
        {
            get { return ignoreLogFilesOlderThanDays; }
            set { ignoreLogFilesOlderThanDays = value; }
        }

        public FileCopyTask(XmlNode node) : base(node)
        {
        }

        public void Apply(TaskSettings settings)
        {
            IgnoreLogFilesOlderThanDays = settings.MaxLogDays;
        }

        /// <summary>
        /// runtimeParams is not forwarded; the base Run receives the day limit in its place.
        /// </summary>
        public override void Run(IZipArchive zipStream, IDictionary<string, string> dupWatcher, IDictionary<string, object> runtimeParams)
        {
            base.Run(zipStream, dupWatcher, IgnoreLogFilesOlderThanDays);
        }

        public class TaskMetadata : TaskMetadata<FileCopyTask>
        {
            public TaskMetadata(ValteMex.Pluggability.Contract.IPluginProvider pluginProvider) : base(pluginProvider)
            {
            }

            public override IEnumerable<TaskServiceKey> PluginKeys
            {
                get
                {
                    return new[] {
                    new TaskServiceKey(FileExtensionSettings.MachineDefinitionsExtension, "files")
                };
                }
            }
        }
    }
}
