/*
 * Context for a time series update. Its constructor is private, so outside this class a context
 * comes only from CreateDefault. CreateDefault takes the task directories, a maintenance path and
 * a schema manager.
 */
namespace ValteMex.Packaging.Core.PostActions.TimeSeries
{
    using ValteMex.Database.TimeSeries.Contracts;

    public class UpdateTimeSeriesContext
    {
        private UpdateTimeSeriesContext()
        {
        }

        public static UpdateTimeSeriesContext CreateDefault(
            string timeSeriesPreparedTasksPath,
            string timeSeriesCommitedTasksPath,
            string maintenancePath,
            ISchemaManager schemaManager)
        {
            return new UpdateTimeSeriesContext();
        }
    }
}
