/*
 * Empty SignalR hub that clients reach as diagnosticsReporterHub, used for server pushes.
 */
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;

namespace ValteMex.Administration.Installer.Hubs
{
	[HubName("diagnosticsReporterHub")]
	public class DiagnosticsReporterHub: Hub
	{
	}
}
