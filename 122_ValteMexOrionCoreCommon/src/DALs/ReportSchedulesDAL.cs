/*
 * Replaces the frequencies linked to one report job in the ReportSchedules table. It first deletes
 * every existing row for the job, then bulk-copies one new row per frequency ID. A job ID of zero
 * changes nothing, and a null list leaves the job with no schedule rows.
 */
using System.Collections.Generic;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Core.Common.Data;

namespace ValteMex.Orion.Core.Common.DALs
{
    public class ReportSchedulesDAL
    {
        private const string scheduleJobQuery = "DELETE FROM [dbo].[ReportSchedules] WHERE ReportJobID = @jobId";

        public static void ScheduleReportJobWithFrequencies(List<int> freqIds, int jobId)
        {
            // Zero is treated as no job, so neither the delete nor the insert runs.
            if (jobId == 0)
                return;

            var deleteCommand = new SqlCommand(scheduleJobQuery);
            deleteCommand.Parameters.AddWithValue("@jobId", jobId);
            SqlHelper.ExecuteNonQuery(deleteCommand);

            if (freqIds != null)
            {
                // Each list element becomes one row: ReportJobID is the same jobId on every row
                // and FrequencyID is the element itself. For example, job 5 with [3, 7] yields the
                // rows (5, 3) and (5, 7).
                using (IDataReader metadataReader = new EnumerableDataReader<int>(new SinglePropertyAccessor<int>()
                    .AddColumn("ReportJobID", r => jobId)
                    .AddColumn("FrequencyID", r => r),
                freqIds))
                {
                    var mapping =
                        new Dictionary<string, string>
                                {
                                    {"ReportJobID", "ReportJobID"},
                                    {"FrequencyID", "FrequencyID"},
                                };

                    // The mapping pairs each reader column with the identically named
                    // ReportSchedules column.
                    SqlHelper.ExecuteBulkCopy("ReportSchedules", metadataReader, SqlBulkCopyOptions.Default, mapping);
                }
            }
        }
    }
}
