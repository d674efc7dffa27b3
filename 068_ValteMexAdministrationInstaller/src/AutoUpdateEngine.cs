/*
 * Runs the installer's self-update. A background loop waits for the update check to be signalled,
 * compares the available installer metadata with the running version, and then skips, asks for a
 * downgrade, or downloads the newer installer. Progress is stored in the host configuration and
 * forwarded to the reporter, and events go to oipClient when it can transmit. After a successful
 * download, the file is renamed to its cached name and restart start info is stored; the loop then
 * ends and calls the close handler. The IsChecked and IsAutoUpdateWorkflowReady signals gate each
 * pass and are reset after it, so every pass needs them set again.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.Installer.Services;
using ValteMex.Administration.Installer.Utils;
using ValteMex.Administration.ProductCatalog.Model.Metadata;
using ValteMex.Administration.Strings;
using ValteMex.OrionImprovement.Client;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace ValteMex.Administration.Installer
{
	public class AutoUpdateEngine : IAutoUpdateEngine
	{
		private readonly ILogger log;

		private readonly IHostConfiguration hostConfiguration;
		
		/// <summary>
		/// The constructor does not null-check this field, and every use checks it for null first.
		/// </summary>
		private readonly IAutoUpdateReporter reporter;
		
		private readonly IAutoUpdateDownloader downloader;
		
		private readonly IInstallerCopier copier;

		private readonly ICloseHandler closeHandler;

		private readonly IOipClient oipClient;

		private readonly IServerRoleProvider serverRoleProvider;

		private readonly IAutoUpdateArgumentsProvider autoUpdateArgumentsProvider;
		
		private readonly IInstallerVersionRegistryStore installerVersionRegistryStore;
		private readonly IProductCatalogProvider productCatalogProvider;

		/// <summary>
		/// Holds the background loop started by Start. While it has not completed, Start returns it
		/// instead of starting another loop.
		/// </summary>
		private Task task;

		/// <summary>
		/// Replaced after every pass, so a cancel affects only the pass in progress.
		/// </summary>
		private CancellationTokenSource cancellation;

		/// <summary>
		/// Set only after a successful download. It ends the loop in Start once the current pass
		/// returns.
		/// </summary>
		private bool stopUpdateEngine;

		public AutoUpdateEngine(
			Func<Type, ILogger> loggerFactory,
			IHostConfiguration hostConfiguration,
			IAutoUpdateReporter reporter, 
			IAutoUpdateDownloader downloader, 
			IInstallerCopier copier, 
			ICloseHandler closeHandler,
			IOipClient oipClient,
			IServerRoleProvider serverRoleProvider,
			IAutoUpdateArgumentsProvider autoUpdateArgumentsProvider,
			IInstallerVersionRegistryStore installerVersionRegistryStore,
			IProductCatalogProvider productCatalogProvider)
		{
			Require.NotNull(loggerFactory, "loggerFactory");
			Require.NotNull(hostConfiguration, "hostConfiguration");
			Require.NotNull(downloader, "downloader");
			Require.NotNull(copier, "copier");
			Require.NotNull(closeHandler, "closeHandler");
			Require.NotNull(oipClient, "oipClient");
			Require.NotNull(serverRoleProvider, "serverRoleProvider");
			Require.NotNull(autoUpdateArgumentsProvider, "autoUpdateArgumentsProvider");
			Require.NotNull(installerVersionRegistryStore, nameof(installerVersionRegistryStore));
			Require.NotNull(productCatalogProvider, nameof(productCatalogProvider));

			log = loggerFactory.Invoke(this.GetType());
			this.hostConfiguration = hostConfiguration;
			this.downloader = downloader;
			this.copier = copier;
			this.reporter = reporter;
			this.closeHandler = closeHandler;
			this.oipClient = oipClient;
			this.serverRoleProvider = serverRoleProvider;
			this.autoUpdateArgumentsProvider = autoUpdateArgumentsProvider;
			this.installerVersionRegistryStore = installerVersionRegistryStore;
			this.productCatalogProvider = productCatalogProvider;
		}

		public Task Start()
		{
			if (null != this.task && !this.task.IsCompleted)
			{
				log.Debug("autoupdate engine is already running");
				return task;
			}
			this.cancellation = new CancellationTokenSource();
			this.task = Task.Run(() =>
			{
				while (!stopUpdateEngine)
				{
					// Each pass blocks inside UpdateInternal until IsChecked is set. A
					// non-cancellation exception rethrown from it ends the loop and faults the
					// task, so the close step below is not reached in that case.
					UpdateInternal(cancellation.Token);
					cancellation = new CancellationTokenSource();
					}
				log.Debug("stopping installer");
				this.SendOipEvent("stopping installer", true);
				closeHandler.Close();
			});
			return this.task;
		}

		/// <summary>
		/// The synchronous path loads the product catalog and sets both signals itself, so the
		/// waits in UpdateInternal return at once, then runs one pass that cannot be cancelled. The
		/// asynchronous path only starts, or reuses, the loop.
		/// </summary>
		public void Update(bool async)
		{
			if (!async)
			{
                productCatalogProvider.GetProductCatalogModel();
                this.hostConfiguration.AutoUpdate.IsChecked.Set();
				this.hostConfiguration.AutoUpdate.IsAutoUpdateWorkflowReady.Set();
				this.UpdateInternal(CancellationToken.None);
				return;
			}
			this.Start();
		}

        public Progress GetLastKnownProgress()
        {
            // Returns null when AutoUpdate is null.
            return hostConfiguration.AutoUpdate?.LastKnownProgress;
        }

		/// <summary>
		/// Returns true whenever a task has been started and a token source exists, even if the
		/// task has already completed. Exceptions from Cancel are only logged.
		/// </summary>
		public bool CancelRunningUpdate()
		{
			if (null != this.task && null != this.cancellation)
			{
				try
				{
					cancellation.Cancel();
				}
				catch (Exception ex)
				{
					log.Warn("Exception occured when skipping autoupdate: ", ex);
				}
				return true;
			}
			return false;
		}

		private void UpdateInternal(CancellationToken token)
		{
			// The metadata reference is taken once, before the wait, so the same object is
			// examined and mutated for the whole pass.
			InstallerMetadata installer = this.hostConfiguration.AutoUpdate.Metadata;
			try
			{
				this.hostConfiguration.AutoUpdate.IsChecked.Wait(token);
				// Downgrade case: applies only on a scalability engine role with a known available
				// version lower than AppVersion. Example: available 2.0 with AppVersion 2.1 clears
				// the stored installer info, publishes ActionRequired with the version text, and
				// ends the pass.
				if ((null != installer.Version && installer.Version < hostConfiguration.AppVersion) &&
					(null != serverRoleProvider.InstallationRole && serverRoleProvider.InstallationRole.IsScalabilityEngine))
				{
					log.Debug("require downgrade process...");
					installerVersionRegistryStore.InvalidateLatestInstallerInfo();
					this.PublishProgress(0, installer.Version?.ToString(), ProgressStatus.ActionRequired);
					return;
				}
				// Skip case: there is no available version, or it is not newer than AppVersion.
				// Version is set to AppVersion, the current installer is cached without waiting,
				// and Aborted progress is published.
				if (null == installer.Version || installer.Version <= hostConfiguration.AppVersion)
				{
					log.Debug("skipping autoupdate process...");
					installer.Version = this.hostConfiguration.AppVersion;
					copier.StoreLatestInstallerToCacheAsync(); // do not wait for the async update
                    this.PublishCanceled();
					return;
				}
				log.Debug("starting autoupdate process");
				// The download starts only once IsAutoUpdateWorkflowReady is signalled as well.
				hostConfiguration.AutoUpdate.IsAutoUpdateWorkflowReady.Wait(token);
				this.PublishProgress(100, Resources.downloading_Initializing, ProgressStatus.Running);
				this.SendOipEvent("begin", true);
				string downloadedInstaller = downloader.DownloadWithRetry(installer, token);
				// Cancellation requested during or after the download is turned into an exception
				// here and handled in the OperationCanceledException branch.
				token.ThrowIfCancellationRequested();
				this.SendOipEvent($"installer updated to '{installer.Version}'", true);
				log.Debug("autoupdate process finished");

				// An empty path from the downloader counts as a failed download, not as an
				// exception.
				if (!string.IsNullOrEmpty(downloadedInstaller))
				{
					PublishCompleted();
					var dest = RenameDownloadedInstaller(installer, downloadedInstaller);
					log.Debug("autorun installer after update '" + downloadedInstaller + "'.");
					this.hostConfiguration.AutoUpdate.UpdateProcessInfo = new ProcessStartInfo()
					{
						FileName = dest, 
						Arguments = this.autoUpdateArgumentsProvider.PrepareArguments()
					};
					log.Debug("stop autoupdate engine .. pending restart");
					// The stored UpdateProcessInfo is not started here. The loop in Start exits
					// after this pass and calls the close handler.
					this.stopUpdateEngine = true;
				}
				else
				{
					string msg = "Downloading new version of the Orion Installer did not succeed.";
					this.PublishProgress(0, msg, ProgressStatus.Failed);
				}
				// Both success and failure clear the metadata, so a later pass finds no version
				// and takes the skip branch until the metadata is filled again.
				installer.Version = null;
				installer.Checksum = null;
				installer.Uri = null;
				return;
			}
			catch (OperationCanceledException)
			{
				log.Info("autoupdate process canceled");
				copier.StoreLatestInstallerToCacheAsync(); // do not wait for the async update
				this.PublishCanceled();
				this.SendOipEvent("canceled", false);
				// Setting Version to AppVersion makes the next pass take the skip branch unless
				// the metadata changes.
				installer.Version = this.hostConfiguration.AppVersion;
				return;
			}
			catch (Exception ex)
			{
				log.Error("Exception occured during autoupdate: ", ex);
				this.PublishGenericError(ex);
				this.SendOipEvent("Exception:" + ex.Message, false);
				installer.Version = null;
				// Rethrowing ends the loop in Start when this runs on the background task, and
				// reaches the caller of Update on the synchronous path.
				throw;
			}
			finally
			{
				// Runs on every exit path, including the early returns, so the next pass blocks
				// until both signals are set again.
				this.hostConfiguration.AutoUpdate.IsChecked.Reset();
				this.hostConfiguration.AutoUpdate.IsAutoUpdateWorkflowReady.Reset();
			}
		}

		/// <summary>
		/// Moves the download to the cached name for its version, and does nothing when both paths
		/// are the same. A failed delete is only logged: the existing file then stays, and its path
		/// is returned without the download being moved.
		/// </summary>
		private string RenameDownloadedInstaller(InstallerMetadata installer, string downloadedInstaller)
		{
			string dest = this.copier.GetCachedInstallerName(installer.Version);
			if (AreTheSameFile(downloadedInstaller, dest))
			{
				log.Info("Downloaded installer (" + downloadedInstaller + ") and destination installer (" + dest + ") are identical. Skipping rename.");
				return dest;
			}
			try
			{
				if (File.Exists(dest))
				{
					File.Delete(dest);
				}
			}
			catch (Exception)
			{
				log.Error("Failed to cleanup existing orion installer file '" + dest + "'.");
			}
			if (!File.Exists(dest))
			{
				File.Move(downloadedInstaller, dest);
			}
			return dest;
		}

		private bool AreTheSameFile(string downloadedInstaller, string destFile)
		{
			// Compares normalized absolute paths with case-sensitive string equality, so paths
			// that differ only in letter case count as different.
			return Path.GetFullPath(downloadedInstaller) == Path.GetFullPath(destFile);
		}

		private void SendOipEvent(string message, bool success)
		{
			if (this.oipClient.CanTransmit)
			{
				this.oipClient.Event(OipStrings.OrionFalconInstallerName, "InstallerAutoUpdate", message, success, 0L);
			}
		}

		private void PublishProgress(int percent, string message, ProgressStatus status)
		{
			// Progress is stored before the reporter is called, so GetLastKnownProgress reflects
			// it even when no reporter exists.
			this.hostConfiguration.AutoUpdate.LastKnownProgress = new Progress
			{
				Percent = percent,
				Message = message,
				Status = status
			};
			
			if (reporter != null)
			{
				this.reporter.PublishProgress(this.hostConfiguration.AutoUpdate.LastKnownProgress);
			}
		}

		private void PublishCanceled()
		{
			this.PublishProgress(100, null, ProgressStatus.Aborted);
		}

		private void PublishCompleted()
		{
			this.PublishProgress(100, null, ProgressStatus.Succeeded);
		}

		/// <summary>
		/// Stores a Failed progress at 0 percent with the exception message, but passes the
		/// exception itself to the reporter's PublishGenericError rather than going through
		/// PublishProgress.
		/// </summary>
		private void PublishGenericError(Exception ex)
		{
            hostConfiguration.AutoUpdate.LastKnownProgress = new Progress
			{
				Percent = 0,
				Message = ex.Message,
				Status = ProgressStatus.Failed
			};
			if (this.reporter != null)
            {
				this.reporter.PublishGenericError(ex);
			}
		}
	}
}
