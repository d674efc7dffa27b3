/*
 * Serializable snapshot of one import session's ID, percent progress and count of imported
 * reports.
 */
using System;

namespace ValteMex.Orion.Core.Reporting.Import
{
	[Serializable]
	public class ImportReportStatus
	{
		public Guid SessionID { get; set; }
		public double Progress { get; set; }
		public int ImportedReportsCount { get; set; }
	}
}
