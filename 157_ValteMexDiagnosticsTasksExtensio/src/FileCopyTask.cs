/*
 * Copies files for the "files" task key by delegating to the base class's copy logic. Before Run,
 * Apply can set a log-age cutoff from the task settings, and Run passes that cutoff to the base
 * Run overload. Without Apply the cutoff stays 0.
 */
using ValteMex.DepInjectedClassWalker.Interfaces;
using ValteMex.Diags.Extensions.Common;
using System.Collections.Generic;
using System;
using System.Xml;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    public class FileCopyTask : FileCopyTaskBase, IApplyTaskSettings
    {
        #region LOGGING

        public class TaskMetadata : TaskMetadata<FileCopyTask>
        {
            public TaskMetadata(IPluginProvider pluginProvider) : base(pluginProvider) { }
            public override IEnumerable<TaskServiceKey> PluginKeys
                => new[]
                {
                new TaskServiceKey(
                    FileExtensionSettings.MachineDefinitionsExtension,
                    "files"),
                };
        }

        #endregion LOGGING

        protected int ignoreLogFilesOlderThanDays;

        public FileCopyTask(XmlNode node) : base(node)
        {
        }

        public int IgnoreLogFilesOlderThanDays
        {
            get { return ignoreLogFilesOlderThanDays; }
            set { ignoreLogFilesOlderThanDays = value; }
        }

        /// <summary>
        /// This method is called from outside the class. Whatever value it sets is the cutoff that
        /// the next Run uses.
        /// </summary>
        public void Apply(TaskSettings settings)
        {
            IgnoreLogFilesOlderThanDays = settings.MaxLogDays;
        }

        public override void Run(IZipArchive zipStream, IDictionary<String, String> dupWatcher, IDictionary<String, Object> runtimeParams)
        {
            // Forwards to the base overload and ignores runtimeParams.
            Run(zipStream, dupWatcher, this.IgnoreLogFilesOlderThanDays);
        }
    }
}
