/*
 * Downloads the newest Active Diagnostics listed in the filtered product catalog into the
 * installers cache, unless a given minimum version already covers it. GetFile takes the
 * highest-version catalog entry whose Id matches case-insensitively and compares it with the
 * minimum. It then finds the entry's installer by the fixed upgrade code and runs a blocking
 * download from that installer's checksum and repository. The file goes into the ActiveDiagnostics
 * folder under the installers location, where the installers cache provider looks.
 */
using System;
using System.IO;
using System.Linq;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.ActiveDiagnosticsManager.ActiveDiagnosticsFileProviders
{
	public class ProductCatalogActiveDiagnosticsFileProvider
	{
		private readonly IFilteredProductCatalogProvider productCatalogProvider;
		private readonly IDownloadRequestFactory downloadRequestFactory;
		private readonly IInstallerPathsProvider installerPathsProvider;
		private readonly ILogger logger;

		public ProductCatalogActiveDiagnosticsFileProvider(IFilteredProductCatalogProvider productCatalogProvider, IDownloadRequestFactory downloadRequestFactory, IInstallerPathsProvider installerPathsProvider, Func<Type, ILogger> loggerFactory)
		{
			Require.NotNull(productCatalogProvider, "productCatalogProvider");
			Require.NotNull(downloadRequestFactory, "downloadRequestFactory");
			Require.NotNull(installerPathsProvider, "installerPathsProvider");
			Require.NotNull(loggerFactory, "loggerFactory");
			this.productCatalogProvider = productCatalogProvider;
			this.downloadRequestFactory = downloadRequestFactory;
			this.installerPathsProvider = installerPathsProvider;
			logger = loggerFactory(GetType());
		}

		public ActiveDiagnosticsGetFileResult GetFile(Version minimalVersion)
		{
			// Sorting descending before FirstOrDefault picks the highest version. Entries 3.0 and
			// 3.2 yield 3.2, and an empty match yields null. OrderBy is stable, so among equal
			// versions the first in catalog order wins.
			ProductModel productModel = (from model in productCatalogProvider.GetProductCatalogModel().Catalog
				where model.Id.Equals("ActiveDiagnostics", StringComparison.OrdinalIgnoreCase)
				orderby model.Version descending
				select model).FirstOrDefault();
			if (productModel == null)
			{
				return ActiveDiagnosticsGetFileResult.CreateFailed();
			}
			// The version check runs before the installer lookup, so old-version is returned even
			// for an entry that has no matching installer. Equal versions count as old, and a null
			// minimum skips the check.
			if (minimalVersion != null && minimalVersion >= productModel.Version)
			{
				logger.Info($"Version of ActiveDiagnostics from installers cache ({minimalVersion})" + $" is equal or higher than version from Product Catalog ({productModel.Version}). Skipping download");
				return ActiveDiagnosticsGetFileResult.CreateOldVersion();
			}
			// Upgrade codes are compared ordinally, ignoring case. A product without a matching
			// installer gives a failed result.
			InstallerModel installerModel = productModel.Installers.FirstOrDefault((InstallerModel installer) => installer.UpgradeCode.Equals("AF0FAFB4-42DE-4E58-B256-DD75CA14B870", StringComparison.OrdinalIgnoreCase));
			if (installerModel == null)
			{
				return ActiveDiagnosticsGetFileResult.CreateFailed();
			}
			DownloadResult downloadResult = DownloadFile(installerModel.Checksum, installerModel.Repository);
			if (downloadResult.Status == ProgressStatus.Succeeded)
			{
				// Any status other than Succeeded means failure. On success, the reported version
				// is the catalog entry's version, not one read from the downloaded file.
				return ActiveDiagnosticsGetFileResult.CreateSucceded(new Uri(downloadResult.InstallerLocations.First()), productModel.Version);
			}
			return ActiveDiagnosticsGetFileResult.CreateFailed();
		}

		private DownloadResult DownloadFile(string checksum, Uri repository)
		{
			// The custom location puts the download in the installers cache subfolder, so a later
			// run of InstallersCacheActiveDiagnosticsFileProvider can find it there.
			IDownloadRequest downloadRequest = downloadRequestFactory.BuildDownloadRequest(new DownloadOptions
			{
				CustomInstallerLocation = Path.Combine(installerPathsProvider.InstallersLocation, "ActiveDiagnostics")
			}, new DownloadResource[]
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
	}
}
