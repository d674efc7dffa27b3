/*
 * Empty SignalR hub that clients reach as installationReporterHub, used for server pushes.
 */
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;

namespace ValteMex.Administration.Installer.Hubs
{
	[HubName("installationReporterHub")]
	public class InstallationReporterHub: Hub
	{
	}
}
