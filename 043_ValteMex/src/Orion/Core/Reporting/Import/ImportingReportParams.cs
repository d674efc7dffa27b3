/*
 * Serializable request entry that pairs a report ID with the handling to use when that report is a
 * duplicate.
 */
using System;

namespace ValteMex.Orion.Core.Reporting.Import
{
	[Serializable]
	public class ImportingReportParams
	{
		public int ReportID { get; set; }
		public ImportingDuplicatedReportStrategy ImportingDuplicatedReportStrategy { get; set; }
	}
}
