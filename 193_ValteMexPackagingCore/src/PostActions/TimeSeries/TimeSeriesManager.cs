/*
 * Rebuilds the time-series tables from the prepared tasks. Committed tasks are only logged,
 * highest Order first, and no table is dropped. Then all committed records are cleared. Inside a
 * single SchemaManager.UpdateSchema callback, each prepared table is created from its keys and
 * metrics, registered with the maintenance manager, and its task is recorded as committed.
 * MaintenanceManager.Commit runs only after UpdateSchema returns.
 */
using System;
using System.Linq;
using ValteMex.Database.TimeSeries.Contracts;
using ValteMex.Database.TimeSeries.Contracts.Models;
using ValteMex.Database.Shared.Models;
using ValteMex.Logging;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Contract.PostActions.TimeSeries;

namespace ValteMex.Packaging.Core.PostActions.TimeSeries
{
    public class TimeSeriesManager
    {
        private static Log log = new Log(); 

        public void UpdateTimeSeries(UpdateTimeSeriesContext context)
        {
            UpdateTimeSeries(context, NullProgressReporter.Instance);
        }

        public void UpdateTimeSeries(UpdateTimeSeriesContext context, IProgressReporter progressReporter)
        {
            if (progressReporter == null) throw new ArgumentNullException(nameof(progressReporter));

            log.Info("Starting timeseries update for packages ...");

            log.Info("Loading information about all prepared tasks ...");
            var committedTasks = context.CommittedTaskManager.GetAllCommittedTasks().ToArray();

            var preparedTasks = context.PreparedTaskManager.GetAllPreparedTasks();
            
            log.Info($"Executing Uninstall script for removed packages ...");

            // Only writes log lines; tables of removed packages stay in the database.
            foreach (
                var task in committedTasks
                    .OrderByDescending(item => item.Order))
            {
                log.Info($"Running (no action) for {task.Package}, tables {string.Join(", ", task.TableNames)}");
            }

            log.Info("Removing information about committed tasks ...");
            // The records are wiped before the schema update, so if it throws, the old records are
            // gone and the tasks it never reached are not recorded again.
            context.CommittedTaskManager.RemoveAllCommittedTasks();

            log.Info("Starting install/upgrade script for current packages ...");
            context.SchemaManager.UpdateSchema(o =>
            {
                // Begins at 0 and increments after each use, so the first task gets 0 and the
                // second 1, unlike the menu-item update, whose orders begin at 1.
                int taskOrder = 0;
                // Tasks are taken in the order the prepared task manager gives them, with no
                // sorting.
                foreach (var task in preparedTasks)
                {
                    log.Info(
                        $"Install/upgrade script for package {task.Package}");
                    foreach (var table in task.Tables)
                    {
                        log.Info($"Install/upgrade script for table {task.Package}.{table.Name}");
                        o.CreateTable(
                            table.Name,
                            table.Keys.Select(GetKeyDefinition),
                            table.Metrics.Select(GetMetricDefinition));
                        log.Info($"Database maintenance handler for table {task.Package}.{table.Name}");
                        context.MaintenanceManager.AddTable(table, task.Package);
                    }
                    
                    context.CommittedTaskManager.AddTask(task, taskOrder++);
                }
            });
            context.MaintenanceManager.Commit();
        }

        /// <summary>
        /// Used as a method group in Select, which is lazy, so it runs only when CreateTable
        /// enumerates the keys.
        /// </summary>
        private static KeyDefinition GetKeyDefinition(TimeSeriesKey key)
        {
            // An unknown column type name is resolved by ColumnType.FromIdentifier; whatever it does
            // on a miss decides whether the whole update stops.
            return new KeyDefinition(key.Name, ColumnType.FromIdentifier(key.ColumnType));
        }

        /// <summary>
        /// Also resolves the aggregation method by its name, so an unknown column type or
        /// aggregation name surfaces while the table is being created.
        /// </summary>
        private static MetricDefinition GetMetricDefinition(TimeSeriesMetric metric)
        {
            return new MetricDefinition(metric.Name, ColumnType.FromIdentifier(metric.ColumnType),
                AggregationMethod.LookupByName(metric.AggregationMethod));
        }
    }
}
