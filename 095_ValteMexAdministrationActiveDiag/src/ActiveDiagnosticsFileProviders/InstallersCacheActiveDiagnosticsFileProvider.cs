/*
 * Checks for an Active Diagnostics MSI already stored in the installers cache and accepts it only
 * if the full product catalog knows it. GetFile builds the cache path, verifies the file exists
 * and reads its MSI info. It then looks up a catalog product that matches both the name and the
 * MSI's product code, and requires that product to have an installer with the fixed upgrade code.
 * Each failed step logs a warning and returns a failed result. Otherwise it returns the cached
 * file's URI and the MSI's product version. Unlike the other providers, it takes no minimum
 * version.
 */
using System;
using System.Linq;
using SystemInterface.IO;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.ActiveDiagnosticsManager.ActiveDiagnosticsFileProviders
{
	public class InstallersCacheActiveDiagnosticsFileProvider : IInstallersCacheActiveDiagnosticsFileProvider
	{
		private readonly IProductCatalogProvider productCatalogProvider;
		private readonly IMsiInfoReader msiInfoReader;
		private readonly IInstallerPathsProvider installerPathsProvider;
		private readonly IPath pathUtils;
		private readonly IFile fileUtils;
		private readonly ILogger logger;

		public InstallersCacheActiveDiagnosticsFileProvider(IProductCatalogProvider productCatalogProvider, IMsiInfoReader msiInfoReader, IInstallerPathsProvider installerPathsProvider, IPath pathUtils, IFile fileUtils, Func<Type, ILogger> loggerFactory)
		{
			Require.NotNull(productCatalogProvider, "productCatalogProvider");
			Require.NotNull(installerPathsProvider, "installerPathsProvider");
			Require.NotNull(msiInfoReader, "msiInfoReader");
			Require.NotNull(pathUtils, "pathUtils");
			Require.NotNull(fileUtils, "fileUtils");
			Require.NotNull(loggerFactory, "loggerFactory");
			this.productCatalogProvider = productCatalogProvider;
			this.msiInfoReader = msiInfoReader;
			this.installerPathsProvider = installerPathsProvider;
			this.pathUtils = pathUtils;
			this.fileUtils = fileUtils;
			logger = loggerFactory(GetType());
		}

		public ActiveDiagnosticsGetFileResult GetFile()
		{
			string activeDiagnosticsPathFromInstallersCache = GetActiveDiagnosticsPathFromInstallersCache();
			if (!fileUtils.Exists(activeDiagnosticsPathFromInstallersCache))
			{
				logger.Warn("Active diagnostics file was not found in directory: " + activeDiagnosticsPathFromInstallersCache);
				return ActiveDiagnosticsGetFileResult.CreateFailed();
			}
			MsiDatabaseInfo msiInfoFromFile = GetMsiInfoFromFile(activeDiagnosticsPathFromInstallersCache);
			// Covers two cases: null info from a read error and info without a version.
			// ProductCode is read only after both are ruled out.
			if (msiInfoFromFile?.ProductVersion == null)
			{
				logger.Warn("Cannot get version of active diagnostics from directory: " + activeDiagnosticsPathFromInstallersCache);
				return ActiveDiagnosticsGetFileResult.CreateFailed();
			}
			// This conversion sits outside any try, so a product code that the Guid constructor
			// rejects throws out of GetFile instead of producing a failed result.
			Guid productCodeFromMsi = new Guid(msiInfoFromFile.ProductCode);
			// The name filter comes first, then the first product whose code equals the MSI's Guid
			// is taken. Comparing Guid values makes differences in letter case or brace formatting
			// in the original string irrelevant.
			ProductModel product = productCatalogProvider.GetProductCatalogModel().Catalog.Where((ProductModel model) => model.IsEqual("ActiveDiagnostics")).FirstOrDefault((ProductModel model) => model.ProductCode == productCodeFromMsi);
			if (product == null)
			{
				logger.Warn($"Active diagnostics with product code {productCodeFromMsi} was not found in product catalog.");
				return ActiveDiagnosticsGetFileResult.CreateFailed();
			}
			// The installer lookup is only a presence check. Its checksum and repository are not
			// used, because the file is already on disk.
			InstallerModel installerModel = product.Installers.FirstOrDefault((InstallerModel installer) => installer.UpgradeCode.Equals("AF0FAFB4-42DE-4E58-B256-DD75CA14B870", StringComparison.OrdinalIgnoreCase));
			if (installerModel == null)
			{
				logger.Warn($"Active diagnostics with version {product.Version} has no resource with expected upgrade code.");
				return ActiveDiagnosticsGetFileResult.CreateFailed();
			}
			// The reported version comes from the MSI itself, not from the catalog's
			// product.Version.
			return ActiveDiagnosticsGetFileResult.CreateSucceded(new Uri(activeDiagnosticsPathFromInstallersCache), msiInfoFromFile.ProductVersion);
		}

		private string GetActiveDiagnosticsPathFromInstallersCache()
		{
			// The path is InstallersLocation\ActiveDiagnostics\ValteMexActiveDiagnostics.msi.
			// ProductCatalogActiveDiagnosticsFileProvider downloads into this same subfolder.
			return pathUtils.Combine(installerPathsProvider.InstallersLocation, "ActiveDiagnostics", "ValteMexActiveDiagnostics.msi");
		}

		/// <summary>
		/// The bare catch swallows every exception and logs only at Info without the exception
		/// detail. GetFile then logs the warning when it sees the null.
		/// </summary>
		private MsiDatabaseInfo GetMsiInfoFromFile(string fileName)
		{
			try
			{
				return msiInfoReader.GetMsiInfo(fileName);
			}
			catch
			{
				logger.Info("Cannot read MSI version from ActiveDiagnostics file " + fileName);
				return null;
			}
		}
	}
}
