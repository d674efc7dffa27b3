using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Diagnostics.Contract;

namespace ValteMex.Diagnostics
{
    /// <summary>
    /// The engine's side of 038's contract, created by name in the engine's AppDomain. Groups and
    /// tasks are named by their descriptions; a null list selects as the diagnostics files do.
    /// </summary>
    public class InternalDiagnosticsContract : MarshalByRefObject, IInternalDiagnosticsContract
    {
        public InternalDiagnosticsContract()
        {
            Program.InstallServices();
        }

        public void RunDiagnostics(string enginePath, string filePath, ProgressInfo progressInfo, ExecutionParameters executionParameters)
        {
            using (var engine = new DiagnosticsEngine(enginePath))
            {
                engine.LoadAllGroups();
                foreach (var group in engine.Groups)
                {
                    bool groupIncluded = executionParameters.IncludedGroups == null || executionParameters.IncludedGroups.Contains(group.Description);
                    foreach (var task in group.Tasks)
                    {
                        task.ShouldExecute = groupIncluded && (executionParameters.IncludedTasks == null
                            ? task.ShouldExecute
                            : executionParameters.IncludedTasks.Contains(task.Description));
                    }
                }

                engine.OutputZipFile = filePath;
                progressInfo.TotalTaskCount = engine.Groups.SelectMany(group => group.Tasks).Count(task => task.ShouldExecute && task.EnabledOnThisPlatform);
                progressInfo.LastUpdateDate = DateTime.Now;
                engine.RunTasksStatusChanged += (sender, e) =>
                {
                    if (e.Finished)
                        progressInfo.CompletedTaskCount++;
                    progressInfo.LastUpdateDate = DateTime.Now;
                };
                engine.RunTasks(executionParameters.IgnoreFilesOlderThanDays, null);
            }
        }

        public List<DataCollectionOption> GetDataCollectionOptions(string enginePath)
        {
            using (var engine = new DiagnosticsEngine(enginePath))
            {
                engine.LoadAllGroups();
                return engine.Groups.Select(group => new DataCollectionOption
                {
                    Name = group.Description,
                    Tasks = group.Tasks.Where(task => !task.IsHidden).Select(task => new DataCollectionOptionTask
                    {
                        Name = task.Description,
                        IsChecked = task.ShouldExecute,
                        Categories = task.Categories.ToList()
                    }).ToList()
                }).ToList();
            }
        }
    }
}
