/*
 * Replaces the set of schedule frequencies linked to an alert configuration. When an alert ID is
 * given, it first deletes every AlertSchedules row for that alert, then bulk-copies one new row
 * for each element of the frequency list, so the stored set ends up exactly equal to the list
 * passed in. The delete and the bulk copy are separate SqlHelper calls.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Data;

namespace ValteMex.Orion.Core.Common.DALs
{
	public class AlertSchedulesDAL
	{
        private const string scheduleAlertQuery = @"DELETE FROM [dbo].[AlertSchedules] WHERE AlertConfigurationID = @alertId";
		
		public static void ScheduleAlertWithFrequencies(List<int> freqIds, int? alertId)
		{
			// A null alertId does nothing at all, not even the delete.
			if (alertId != null)
			{
                var deleteCommand = new SqlCommand(scheduleAlertQuery);
                deleteCommand.Parameters.AddWithValue("@alertId", alertId);
                SqlHelper.ExecuteNonQuery(deleteCommand);

			    // A null list leaves the alert with no schedule rows after the delete.
			    if (freqIds != null)
			    {
			        // Streams the list as two columns: the alert ID is repeated on every row and
			        // the element itself is the frequency ID, so duplicate IDs become duplicate
			        // rows.
			        using (var dataReader = new EnumerableDataReader<int>(
			            new SinglePropertyAccessor<int>()
			                .AddColumn("AlertConfigurationID", (r) => alertId)
			                .AddColumn("FrequencyID", (r) => r),
			            freqIds))
			        {
			            // Source and destination names are identical; the mapping stops the bulk
			            // copy from matching columns by position.
			            Dictionary<string, string> columnMappings = new Dictionary<string, string>
			            {
			                {"AlertConfigurationID", "AlertConfigurationID"},
			                {"FrequencyID", "FrequencyID"},
			            };

			            SqlHelper.ExecuteBulkCopy("AlertSchedules", dataReader, SqlBulkCopyOptions.Default, columnMappings);
			        }
			    }
			}
		}
	}

}
