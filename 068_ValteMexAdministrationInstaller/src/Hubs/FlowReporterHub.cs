/*
 * Empty SignalR hub that clients reach as flowReporterHub, used for server pushes.
 */
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;

namespace ValteMex.Administration.Installer.Hubs
{
	[HubName("flowReporterHub")]
	public class FlowReporterHub : Hub
	{
	}
}
