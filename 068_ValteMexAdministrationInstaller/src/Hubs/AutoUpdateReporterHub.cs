/*
 * Empty SignalR hub that clients reach as AutoUpdateReporterHub; server code pushes auto-update
 * events through its context.
 */
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;

namespace ValteMex.Administration.Installer.Hubs
{
	[HubName("AutoUpdateReporterHub")]
	public class AutoUpdateReporterHub: Hub
	{
	}
}
