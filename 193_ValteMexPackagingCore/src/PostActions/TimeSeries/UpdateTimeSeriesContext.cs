/*
 * Holds the four collaborators that TimeSeriesManager.UpdateTimeSeries uses, each set once by a
 * private constructor. CreateDefault builds the prepared-task, committed-task and maintenance
 * managers from three paths and takes the schema manager from the caller.
 */
using ValteMex.Packaging.Contract.PostActions.TimeSeries;
using ValteMex.Database.TimeSeries.Contracts;

namespace ValteMex.Packaging.Core.PostActions.TimeSeries
{
    public class UpdateTimeSeriesContext
    {
        public IPreparedTaskManager PreparedTaskManager { get; }

        public ISchemaManager SchemaManager { get; }

        public ICommittedTaskManager CommittedTaskManager { get; }
        
        public IMaintenanceManager MaintenanceManager { get; }

        /// <summary>
        /// No null checks are made here, unlike UpdateMenuItemsContext.
        /// </summary>
        private UpdateTimeSeriesContext(
            IPreparedTaskManager timePreparedTaskManager, 
            ISchemaManager schemaManager,
            ICommittedTaskManager committedTaskManager,
            IMaintenanceManager maintenanceManager)
        {
            PreparedTaskManager = timePreparedTaskManager;
            SchemaManager = schemaManager;
            CommittedTaskManager = committedTaskManager;
            MaintenanceManager = maintenanceManager;
        }

        public static UpdateTimeSeriesContext CreateDefault(
            string timeSeriesPreparedTasksPath,
            string timeSeriesCommitedTasksPath,
            string maintenancePath,
            ISchemaManager schemaManager)
        {
            var timeSeriesPreparedTask = TimeSeriesTaskManager.Create(timeSeriesPreparedTasksPath);
            var committedTask = CommitedTaskManager.Create(timeSeriesCommitedTasksPath);
            // The full name is needed because a bare MaintenanceManager would bind to this class's
            // instance property, which a static method cannot use, instead of the type.
            var maintenanceManager = ValteMex.Packaging.Core.PostActions.TimeSeries.MaintenanceManager.Create(maintenancePath);

            return new UpdateTimeSeriesContext(
                timeSeriesPreparedTask,
                schemaManager,
                committedTask,
                maintenanceManager);
        }
    }
}
