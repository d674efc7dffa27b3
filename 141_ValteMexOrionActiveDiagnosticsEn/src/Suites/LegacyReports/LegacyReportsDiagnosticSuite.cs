/*
 * Warns when the Orion database still holds legacy reports. DetectLegacyReports starts from a
 * Success result and replaces it with a warning only when OrionReportDAL reports a positive count.
 * Any exception from the count or the version lookup becomes a Failure that carries the exception
 * message, and the exception is logged.
 */
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Orion.Core.Common.DALs;
using System;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.LegacyReports
{
	[DiagnosticSuite(typeof(Resources), "LIBCODE_YK0_38", EngineOptions = SuiteExecutionEngineOptions.Primary)]
	public class LegacyReportsDiagnosticSuite : DiagnosticSuite
	{
		private static readonly Log Log = new Log();

		[Diagnostic(typeof(Resources), "LIBCODE_YK0_39", Priority = 2, ExecutionOptions = SuiteExecutionScenarioOptions.OnPolling | SuiteExecutionScenarioOptions.OnOrionServer | SuiteExecutionScenarioOptions.Windows | SuiteExecutionScenarioOptions.Preflight | SuiteExecutionScenarioOptions.Web, EngineOptions = SuiteExecutionEngineOptions.Primary, PreflightRole = PreflightSuiteRole.AnyServer)]
		public IDiagnosticResult DetectLegacyReports()
		{
			DiagnosticResult result;
			try
			{
				result = new DiagnosticResult()
				{
					CurrentStatus = DiagnosticStatus.Success
				};

				if (OrionReportDAL.GetLegacyReportsCount() > 0)
				{
					// The resolution text depends on the core version: a value below 20220200
					// selects LIBCODE_YK0_42, and any other value selects LIBCODE_YK0_41.
					result = this.WarningWithResolution(Resources.LIBCODE_YK0_40, OrionHelper.GetCoreVersion() < 20220200 ?
						Resources.LIBCODE_YK0_42 : Resources.LIBCODE_YK0_41);
					result.DisplayName = Resources.LIBCODE_YK0_39;
				}
			}
			catch (Exception ex)
			{
				result = Failure(Resources.LIBCODE_RB0_10, ex.Message);
				Log.Error("Diagnostic failed", ex);
			}
			return result;
		}
	}
}
