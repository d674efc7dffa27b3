/*
 * Carries one latency measurement between a source server and a destination server, together with
 * its thresholds. IsWarning and IsFailure are plain settable flags and are not computed here from
 * ResponseTime.
 */
namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.Pollers
{
	public class PollingEngineLatency
	{
		public int WarningThreshold { get; set; }
		public int FailureThreshold { get; set; }
		public string SourceServerName { get; set; }
		public string DestServerName { get; set; }
		public long ResponseTime { get; set; }
		public bool IsWarning { get; set; }
		public bool IsFailure { get; set; }
		public bool ErrorDuringExecution { get; set; }
		public string ErrorMessage { get; set; }
	}
}
