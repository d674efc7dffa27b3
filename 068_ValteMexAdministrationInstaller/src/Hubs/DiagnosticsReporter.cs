/*
 * Pushes preflight diagnostics progress objects, as given, to every client connected to
 * diagnosticsReporterHub.
 */
using Microsoft.AspNet.SignalR;
using ValteMex.Administration.ActiveDiagnosticsManager;

namespace ValteMex.Administration.Installer.Hubs
{
	public class DiagnosticsReporter : IDiagnosticsReporter
	{
		public void PublishPreflightProgress(DiagnosticsProgress progress)
		{
			GlobalHost.ConnectionManager.GetHubContext<DiagnosticsReporterHub>().Clients.All.reportPreflightProgress(progress);
		}

        /// <summary>
        /// Sends nothing to clients; the body is empty.
        /// </summary>
        public void ClearPreflightCheckResults() { }
	}
}
