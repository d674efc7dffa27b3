/*
 * Works as an event hub for installation progress. During construction each injected
 * IStateChangeAction is handed this instance through Register and can subscribe there. Each Report
 * method then raises its matching event for the current subscribers, and a report with no
 * subscribers does nothing.
 */
using System;
using System.Collections.Generic;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Events;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;

namespace ValteMex.Administration.Common
{
	public class InstallationStateSupervisor : IInstallationStateSupervisor
	{
		private readonly IEnumerable<IStateChangeAction> actions;

		public InstallationStateSupervisor(IEnumerable<IStateChangeAction> actions)
		{
			Require.NotNull(actions, "actions");
			this.actions = actions;

			// Runs inside the constructor, so every action's Register call has happened before the
			// supervisor reaches any caller that could report.
			RegisterActions();
		}

		public event DownloadComplete DownloadCompletedEvent;
		public event InstallationComplete InstallationCompletedEvent;
		public event ConfigurationComplete MainPollerConfigurationCompletedEvent;
		public event EventHandler DownloadCompletedOnAllServersEvent;

		public void ReportDownloadCompleted(string hostname)
		{
			DownloadCompleteArgs args = new DownloadCompleteArgs { HostName = hostname };
			DownloadCompletedEvent?.Invoke(this, args);
		}

		public void ReportInstallationCompleted(string hostname)
		{
			InstallationCompleteArgs args = new InstallationCompleteArgs { HostName = hostname };
			InstallationCompletedEvent?.Invoke(this, args);
		}

		public void ReportMainPollerConfigurationCompleted()
		{
			// Passes null instead of event args, so handlers of this event must not dereference
			// the args.
			MainPollerConfigurationCompletedEvent?.Invoke(this, null);
		}

		public void ReportDownloadCompletedOnAllServers()
		{
			DownloadCompletedOnAllServersEvent?.Invoke(this, EventArgs.Empty);
		}

		private void RegisterActions()
		{
			actions.ForEach(action => action.Register(this));
		}
	}
}
