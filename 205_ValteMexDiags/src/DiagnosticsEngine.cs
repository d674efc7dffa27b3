using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Microsoft.Extensions.Logging;
using ValteMex.Diagnostics.Extensions;
using ValteMex.Diags.Extensions;
using ValteMex.Diags.Extensions.Common;
using ValteMex.Pluggability.IoC;

namespace ValteMex.Diagnostics
{
    /// <summary>
    /// Loads the task groups from the diagnostics files of a folder and runs the selected tasks
    /// into one zip file. Tasks run one after another on the calling thread, the tasks of the
    /// final groups last; aborting that thread cancels the run.
    /// </summary>
    public class DiagnosticsEngine : IDisposable
    {
        private static readonly ILogger Log = Installer.GetLogger<DiagnosticsEngine>();
        private readonly string definitionsFolder;

        public DiagnosticsEngine(string definitionsFolder)
        {
            this.definitionsFolder = definitionsFolder;
            Groups = new List<ITaskGroup>();
            OutputZipFile = ExtensionManager.GetProductSettings().DefaultOutputFile;
        }

        public event EventHandler<RunTasksStatusChangedEventArgs> RunTasksStatusChanged;

        public IList<ITaskGroup> Groups { get; private set; }

        public string OutputZipFile { get; set; }

        public void LoadAllGroups()
        {
            Groups = Directory.GetFiles(definitionsFolder, FileExtensionSettings.MachineDefinitionsFilePattern)
                .OrderBy(file => file, StringComparer.OrdinalIgnoreCase)
                .Select(file => (ITaskGroup)new TaskGroup(new FileInfo(file)))
                .ToList();
        }

        /// <summary>
        /// Runs every task that should execute and is enabled on this platform; a task that fails
        /// is logged and the others still run.
        /// </summary>
        public void RunTasks(int maxLogDays, ITaskGroup extraGroup)
        {
            var settings = new TaskSettings { MaxLogDays = maxLogDays };
            var groups = extraGroup == null ? Groups : Groups.Concat(new[] { extraGroup });
            var tasks = groups.SelectMany(group => group.Tasks)
                .Where(task => task.ShouldExecute && task.EnabledOnThisPlatform)
                .OrderBy(task => task.IsFinal)
                .ToList();
            var dupWatcher = new ConcurrentDictionary<string, string>();
            var runtimeParams = new Dictionary<string, object>();

            Log.LogInformation($"Running {tasks.Count} diagnostics tasks into {OutputZipFile}.");
            using (var zipFile = new FileStream(OutputZipFile, FileMode.Create))
            using (var archive = new ZipArchive(zipFile, ZipArchiveMode.Create))
            {
                for (int i = 0; i < tasks.Count; i++)
                {
                    var task = tasks[i];
                    OnRunTasksStatusChanged(new RunTasksStatusChangedEventArgs(task.Description, false, i * 100 / tasks.Count));
                    try
                    {
                        (task as IApplyTaskSettings)?.Apply(settings);
                        task.Run(new ZipArchiveTask(archive, task), dupWatcher, runtimeParams);
                    }
                    catch (Exception e) when (!(e is System.Threading.ThreadAbortException))
                    {
                        Log.LogError($"Task {task.Description} failed. Error: {e}");
                    }
                    OnRunTasksStatusChanged(new RunTasksStatusChangedEventArgs(task.Description, true, (i + 1) * 100 / tasks.Count));
                }
            }
        }

        public void Dispose()
        {
            RunTasksStatusChanged = null;
        }

        private void OnRunTasksStatusChanged(RunTasksStatusChangedEventArgs e)
        {
            RunTasksStatusChanged?.Invoke(this, e);
        }
    }
}
