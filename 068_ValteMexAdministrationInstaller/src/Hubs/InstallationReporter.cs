/*
 * Relays installation and uninstallation events to browser clients. Each Publish method resolves
 * the InstallationReporterHub context from GlobalHost and calls a matching client-side function on
 * all connections, passing its arguments as given. No state is kept between calls, so each event
 * is delivered on its own and callers set the order. Error reports are reduced to their
 * ErrorMessage text before sending.
 */
using System.Collections.Generic;
using Microsoft.AspNet.SignalR;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.Installer.Hubs
{
	public class InstallationReporter : IInstallationReporter
	{
		public void PublishInstallProgress(float progress, string message)
		{
			GlobalHost.ConnectionManager.GetHubContext<InstallationReporterHub>().Clients.All.reportInstallationProgress(progress, message);
		}

		public void PublishDownloadError(string fileName, string message, bool downloadFromMainPoller)
		{
			GlobalHost.ConnectionManager.GetHubContext<InstallationReporterHub>().Clients.All.reportDownloadError(fileName, message, downloadFromMainPoller);
		}

		public void PublishGenericError(ErrorReport report)
		{
			// Only report.ErrorMessage reaches clients; the rest of the report stays on the
			// server.
			GlobalHost.ConnectionManager.GetHubContext<InstallationReporterHub>().Clients.All.reportInstallationFailed(report.ErrorMessage);
		}

		public void PublishInstallationCancelled()
		{
			GlobalHost.ConnectionManager.GetHubContext<InstallationReporterHub>().Clients.All.reportInstallationCancelled();
		}

		public void PublishFileInUseError(IEnumerable<string> messages)
		{
			GlobalHost.ConnectionManager.GetHubContext<InstallationReporterHub>().Clients.All.reportInstallationFileInUseError(messages);
		}

		/// <summary>
		/// Always Ui, which marks this reporter as the user-interface destination.
		/// </summary>
		public PublishDestination PublishDestination
		{
			get { return PublishDestination.Ui; }
		}

		public void PublishInstallationStarted()
		{
			GlobalHost.ConnectionManager.GetHubContext<InstallationReporterHub>().Clients.All.reportInstallationStarted();
		}

		public void PublishInstallationCompleted()
		{
			GlobalHost.ConnectionManager.GetHubContext<InstallationReporterHub>().Clients.All.reportInstallationCompleted();
		}

		/// <summary>
		/// Uninstall progress is an int, unlike the float used for install progress; clients
		/// receive the value unconverted.
		/// </summary>
		public void PublishUninstallationProgress(int progress, string message)
		{
			GlobalHost.ConnectionManager.GetHubContext<InstallationReporterHub>().Clients.All.reportUninstallationProgress(progress, message);
		}

		public void PublishUninstallationFailed(ErrorReport report)
		{
			// As with install failures, only the message text is forwarded.
			GlobalHost.ConnectionManager.GetHubContext<InstallationReporterHub>().Clients.All.reportUninstallationFailed(report.ErrorMessage);
		}

		public void PublishRebootRequired()
		{
			GlobalHost.ConnectionManager.GetHubContext<InstallationReporterHub>().Clients.All.reportRebootRequired();
		}
	}
}
