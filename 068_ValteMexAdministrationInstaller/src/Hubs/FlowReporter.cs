/*
 * Broadcasts a parameterless cancel-request notice to every client connected to flowReporterHub.
 */
using Microsoft.AspNet.SignalR;

namespace ValteMex.Administration.Installer.Hubs
{
	public class FlowReporter : IFlowReporter
	{
		public void PublishCancelRequest()
		{
			GlobalHost.ConnectionManager.GetHubContext<FlowReporterHub>().Clients.All.reportCancelRequest();
		}
	}
}
