/*
 * Collects diagnostic tasks in one table keyed by task Id and runs them in a fixed sequence: by
 * Order, then by Id. Tasks come from two built-in packages, one of environment and logging checks
 * and one of license-store test runs. Callers can add more tasks, or remove any by predicate,
 * before running. Run gives every task the shared result table it is filling, so a task can read
 * an earlier task's outcome and skip itself when a prerequisite did not succeed. That only works
 * if the prerequisite has the lower Order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Licensing.Gen4.Analysis.Tasks;
using ValteMex.Licensing.Gen4.Analysis.TestRun;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Analysis
{
    internal class DiagnosticTaskRunner : IDiagnosticRunner
    {
        private static readonly Log log = new Log("DiagnosticTaskRunner");
        /// <summary>
        /// Keyed by Id with case-insensitive comparison, so "FooTask" and "footask" name the same
        /// slot and adding either replaces the other.
        /// </summary>
        private readonly Dictionary<string, IDiagnosticTask> tasks = new Dictionary<string, IDiagnosticTask>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The parameterless constructor loads only the logging package; test runs must be added
        /// with Add(DiagnosticPackage.Tests).
        /// </summary>
        public DiagnosticTaskRunner()
            : this(DiagnosticPackage.Logging)
        {
        }

        public DiagnosticTaskRunner(DiagnosticPackage package)
        {
            Add(package);
        }

        /// <summary>
        /// Each enumeration creates fresh task instances, so adding the same package twice replaces
        /// the earlier objects through their matching Ids.
        /// </summary>
        private static IEnumerable<IDiagnosticTask> LoggingPackage()
        {
            yield return new DiagnosticsVersionTask();
            yield return new OperationSystemTask();
            yield return new UacTask();
            yield return new FipsTask();
            yield return new DriveTask();
            yield return new UserTaskWindows();
            yield return new LicenseStoreTask();
            yield return new RegistryTask();
            yield return new EncryptionTask();
            yield return new FrameworkTask();
        }

        private static IEnumerable<IDiagnosticTask> DefaultTestPackage()
        {
            yield return new LicenseStoreFileExistsTestRun();
            yield return new LicenseStoreFileHasNonZeroSizeTestRun();
            yield return new OpenStoreFileTestRun();
            yield return new ReadStoreFileTestRun();
            yield return new ProtectedStoreChecksumTestRun();
            yield return new UnprotectedStoreChecksumTestRun();
            yield return new DecryptStoreFileTestRun();
            yield return new OpenRegistryKeyTestRun();
            yield return new RegistryKeyNotEmptyTestRun();
            yield return new ReadRegistryKeyTestRun();
            yield return new ReadRegistryHashTestRun();
            yield return new CompareHashesTestRun();
            yield return new WriteStoreFileTestRun();
            yield return new WriteRegistryKeyTestRun();
            yield return new ValidateRegistryDataFormatTestRun();
            yield return new ListLicensesTestRun();
            yield return new ObtainMutexTestRun();
        }

        /// <summary>
        /// A task whose Id is already present overwrites the existing entry, so the last one added
        /// wins and no duplicate is kept.
        /// </summary>
        public void Add(IEnumerable<IDiagnosticTask> newTasks)
        {
            foreach (var t in newTasks)
            {
                tasks[t.Id] = t;
            }
        }

        /// <summary>
        /// Ids are gathered first and removed in a second pass because removing from the dictionary
        /// while enumerating its Values would throw.
        /// </summary>
        public void Remove(Func<IDiagnosticTask, bool> func)
        {
            HashSet<string> removeIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var task in tasks.Values)
            {
                if (func(task))
                {
                    removeIds.Add(task.Id);
                }
            }

            foreach (string id in removeIds)
            {
                if (tasks.ContainsKey(id))
                {
                    tasks.Remove(id);
                }
            }
        }

        public void Add(DiagnosticPackage package)
        {
            switch (package)
            {
                case DiagnosticPackage.Logging:
                    Add(LoggingPackage());
                    break;

                case DiagnosticPackage.Tests:
                    Add(DefaultTestPackage());
                    break;

                // Any other package value adds nothing and raises no error.
                default:
                    break;
            }
        }

        public List<IDiagnosticResult> Run()
        {
            log.Info("Running tasks...");
            // The entry goes in before the task runs, so a task that looks itself up sees
            // NotExecuted, and a task that skips itself still appears in the output.
            Dictionary<string, IDiagnosticResult> results = new Dictionary<string, IDiagnosticResult>(StringComparer.OrdinalIgnoreCase);
            foreach (var task in tasks.Values.OrderBy(x => x.Order).ThenBy(x => x.Id))
            {
                log.InfoFormat("Running task '{0}'...", task.Name);
                DiagnosticTaskResult taskResult = new DiagnosticTaskResult
                {
                    Task = task,
                    Result = TestRunResult.NotExecuted
                };

                results[task.Id] = taskResult;
                try
                {
                    // An exception marks only this task as Failure; the loop carries on with the
                    // next one, so one broken check does not hide the rest.
                    taskResult.Result = task.Run(results);
                }
                catch (Exception ex)
                {
                    taskResult.Result = TestRunResult.Failure;
                    log.Error("Exception occurred when executing task " + task.Name, ex);
                }

                log.DebugFormat("Task '{0}' finished", task.Name);
            }

            // Sorted again because dictionary enumeration order is not guaranteed; the list comes
            // back in the same order the tasks ran.
            return results.Values.OrderBy(x => x.Task.Order).ThenBy(x => x.Task.Id).ToList();
        }
    }
}
