using ValteMex.Data.SQL;

namespace ValteMex.Orion.Core.Common.DALs
{
	/// <summary>
	/// Report jobs (ReportJobs) and the reports they run (ReportJobDefinitions).
	/// </summary>
	public static class ReportJobDAL
	{
		/// <summary>
		/// Disables every enabled report job that no longer has a report to run.
		/// </summary>
		public static void TurnOffReportJobsIfNoReports()
		{
			using (var command = SqlHelper.GetTextCommand(@"UPDATE ReportJobs SET Enabled = 0
WHERE Enabled = 1 AND NOT EXISTS (SELECT 1 FROM ReportJobDefinitions d WHERE d.ReportJobID = ReportJobs.ReportJobID)"))
			{
				SqlHelper.ExecuteNonQuery(command);
			}
		}
	}
}
