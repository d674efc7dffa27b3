/*
 * Finds the Active Diagnostics item in an install chain model and downloads it when it is newer
 * than a given minimum. GetFile takes the first chain item whose upgrade code matches a fixed code
 * and compares its product version with the minimum. If it is newer, it builds a one-resource
 * download request from the item's checksum and repository, starts it, and blocks until it
 * completes. A null model, no matching item or a download that does not succeed all give a failed
 * result. A version not above the minimum gives an old-version result without downloading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.ActiveDiagnosticsManager.ActiveDiagnosticsFileProviders
{
	public class InstallChainActiveDiagnosticsFileProvider
	{
		private readonly IDownloadRequestFactory downloadRequestFactory;
		private readonly ILogger logger;

		public InstallChainActiveDiagnosticsFileProvider(IDownloadRequestFactory downloadRequestFactory, Func<Type, ILogger> loggerFactory)
		{
			Require.NotNull(downloadRequestFactory, "downloadRequestFactory");
			Require.NotNull(loggerFactory, "loggerFactory");
			this.downloadRequestFactory = downloadRequestFactory;
			logger = loggerFactory(GetType());
		}

		public ActiveDiagnosticsGetFileResult GetFile(Version minimalVersion, InstallChainModel installChainModel)
		{
			if (installChainModel == null)
			{
				return ActiveDiagnosticsGetFileResult.CreateFailed();
			}
			InstallChainItem activeDiagsInstallChainItem = GetActiveDiagsInstallChainItem(installChainModel.InstallChain);
			if (activeDiagsInstallChainItem == null)
			{
				logger.Warn("There's no matching ActiveDiagnostics in install chain. Please check if UpgradeCode for ActiveDiagnostics is present in product catalog. Falling back on embedded (local) ActiveDiags");
				return ActiveDiagnosticsGetFileResult.CreateFailed();
			}
			// Equal counts as old. With a minimum of 4.0 and a chain item of 4.0 nothing is
			// downloaded, while a chain item of 4.1 is downloaded. A null minimum always proceeds
			// to the download.
			if (minimalVersion != null && minimalVersion >= activeDiagsInstallChainItem.ProductVersion)
			{
				logger.Info($"Version of ActiveDiagnostics from installers cache ({minimalVersion})" + $" is equal or higher than version from install chain ({activeDiagsInstallChainItem.ProductVersion}). Skipping download");
				return ActiveDiagnosticsGetFileResult.CreateOldVersion();
			}
			DownloadResult downloadResult = DownloadFile(activeDiagsInstallChainItem.InstallerChecksum, activeDiagsInstallChainItem.InstallerRepository);
			// Any status other than Succeeded is treated as failure. On success only the first
			// installer location is used, since the request carried a single resource.
			if (downloadResult.Status == ProgressStatus.Succeeded)
			{
				Uri resultUri = new Uri(downloadResult.InstallerLocations.First());
				return ActiveDiagnosticsGetFileResult.CreateSucceded(resultUri, activeDiagsInstallChainItem.ProductVersion);
			}
			return ActiveDiagnosticsGetFileResult.CreateFailed();
		}

		/// <summary>
		/// Uses the factory overload without DownloadOptions, so the file lands wherever the
		/// factory places it by default. Start followed by WaitForCompletion blocks the caller
		/// until the request finishes.
		/// </summary>
		private DownloadResult DownloadFile(string checksum, Uri repository)
		{
			IDownloadRequest downloadRequest = downloadRequestFactory.BuildDownloadRequest(new DownloadResource[]
			{
				new DownloadResource
				{
					Checksum = checksum,
					Uri = repository
				}
			});
			downloadRequest.Start();
			return downloadRequest.WaitForCompletion();
		}

		private InstallChainItem GetActiveDiagsInstallChainItem(IEnumerable<InstallChainItem> installChainItems)
		{
			// When several items match, the first in chain order wins. The static string.Equals
			// returns false for an item whose upgrade code is null, so such items are skipped. The
			// comparison ignores case using the invariant culture.
			return installChainItems.FirstOrDefault(delegate(InstallChainItem x)
			{
				string installerUpgradeCode = x.InstallerUpgradeCode;
				return string.Equals(installerUpgradeCode, "AF0FAFB4-42DE-4E58-B256-DD75CA14B870", StringComparison.InvariantCultureIgnoreCase);
			});
		}
	}
}
