/*
 * Tells every client connected to cancellationSurveyHub to show the cancellation survey; no
 * payload is sent.
 */
using Microsoft.AspNet.SignalR;

namespace ValteMex.Administration.Installer.Hubs
{
	public class CancellationSurveyReporter : ICancellationSurveyReporter
	{
		public void PublishShowCancellationSurvey()
		{
			GlobalHost.ConnectionManager.GetHubContext<CancellationSurveyReporterHub>().Clients.All.reportShowCancellationSurvey();
		}
	}
}
