/*
 * Carries auto-update state shared between threads: whether an update is available, the installer
 * metadata, the last known progress and the process start info for the update.
 */
using System;
using System.Diagnostics;
using System.Threading;
using ValteMex.Administration.Contract;
using ValteMex.Administration.ProductCatalog.Model.Metadata;

namespace ValteMex.Administration.Common
{
	public class AutoUpdateInfo : IAutoUpdateInfo
	{
		public bool AutoUpdateAvailable { get; set; }

		/// <summary>
		/// Both events start unsignalled, so a Wait on either blocks until some caller sets it
		/// after the check or after workflow setup.
		/// </summary>
		public ManualResetEventSlim IsChecked { get; private set; } = new ManualResetEventSlim(false);

		public ManualResetEventSlim IsAutoUpdateWorkflowReady { get; private set; } = new ManualResetEventSlim(false);

		public InstallerMetadata Metadata { get; private set; } = new InstallerMetadata();

		/// <summary>
		/// Starts as Stopped, so readers never see a null progress value.
		/// </summary>
		public Progress LastKnownProgress { get; set; } = new Progress
		{
			Status = ProgressStatus.Stopped
		};

		public ProcessStartInfo UpdateProcessInfo { get; set; }
	}
}
