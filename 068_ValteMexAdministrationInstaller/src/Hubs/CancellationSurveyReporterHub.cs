/*
 * Empty SignalR hub that clients know as cancellationSurveyHub; it defines no client-callable
 * methods and serves only as a push channel.
 */
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;

namespace ValteMex.Administration.Installer.Hubs
{
	[HubName("cancellationSurveyHub")]
	public class CancellationSurveyReporterHub : Hub
	{
	}
}
