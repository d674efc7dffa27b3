/*
 * Keeps a locally cached installer in step with the installer version listed in the product
 * catalog. Update compares the catalog entry with the cached metadata. When there is no cache or
 * the versions differ, it builds download metadata, downloads the installer, copies it to a
 * versioned cache path and records that path in the registry store. Each stage is a protected
 * virtual method, so a subclass can replace one while Update keeps the order.
 */
using System;
using System.Threading;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.WCF;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.Installer.Utils;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.ProductCatalog.Model.Metadata;
using ValteMex.Administration.Utils.Extensions;
using SystemInterface.IO;

namespace ValteMex.Administration.Installer
{
	public class InstallerUpdateHandler : IInstallerUpdateHandler
	{
		private readonly IProductCatalogProvider productCatalogProvider;
		private readonly IInstallerMetadataProviderForSwa installerMetadataProvider;
		private readonly Utils.IAutoUpdateDownloader autoUpdateDownloader;
		private readonly IFile file;
		private readonly Common.Options.IOptions options;
		private readonly IDirectory directory;
		private readonly IInstallerCopier installerCopier;
		private readonly IInstallerVersionRegistryStore installerVersionRegistryStore;
		private readonly ILogger log;

		/// <summary>
		/// The logger comes from loggerFactory with the runtime type, so a subclass logs under its
		/// own type.
		/// </summary>
		public InstallerUpdateHandler(
			IProductCatalogProvider productCatalogProvider, IInstallerMetadataProviderForSwa installerMetadataProvider,
			Utils.IAutoUpdateDownloader autoUpdateDownloader, IInstallerCopier installerCopier,
			IInstallerVersionRegistryStore installerVersionRegistryStore, IDirectory directory, IFile file,
			Common.Options.IOptions options, Func<Type, ILogger> loggerFactory)
		{
			Require.NotNull(productCatalogProvider, "productCatalogProvider");
			Require.NotNull(installerMetadataProvider, "installerMetadataProvider");
			Require.NotNull(autoUpdateDownloader, "autoUpdateDownloader");
			Require.NotNull(installerCopier, "installerCopier");
			Require.NotNull(installerVersionRegistryStore, "installerVersionRegistryStore");
			Require.NotNull(directory, "directory");
			Require.NotNull(file, "file");
			Require.NotNull(options, "options");

			this.productCatalogProvider = productCatalogProvider;
			this.installerMetadataProvider = installerMetadataProvider;
			this.autoUpdateDownloader = autoUpdateDownloader;
			this.installerCopier = installerCopier;
			this.installerVersionRegistryStore = installerVersionRegistryStore;
			this.file = file;
			this.options = options;
			this.directory = directory;
			this.log = loggerFactory(GetType());
		}

		public void Update()
		{
			// Returns before the catalog is read, so nothing is downloaded, copied or written to
			// the registry.
			if (options.DevFlags.HasFlag(Contract.ObjectModel.DevFlags.SkipFalconAutoUpdateInCu))
			{
				this.log.Info("Installer autoupdate skipped because of dev flags option.");
				return;
			}
			try
			{
				// Because of the null-conditional, a missing catalog and a catalog without an
				// installer entry end in the same exception.
				InstallerModel falconMetadata =
					productCatalogProvider.GetProductCatalogModel()?.FalconMetadata;

				InstallerMetadataDto cachedMetadata = installerMetadataProvider.GetInstallerMetadata();

				if (falconMetadata == null)
				{
					string error = "Installer's entry in ProductCatalog is missing.";
					this.log.Error(error);
					throw new UpdateCachedFalconException(error);
				}

				// Only Version is compared: catalog 2.1.0 against cache 2.0.0 downloads, while
				// equal versions skip the download.
				if (cachedMetadata == null || falconMetadata.Version != cachedMetadata.Version)
				{
					InstallerMetadata installerMetadata =
						GetInstallerMetadata(falconMetadata);

					DownloadInstaller(installerMetadata);
					this.log.Info($"Downloaded cached installer with version {falconMetadata.Version} has been saved.");
				}
				else
				{
					this.log.Info($"Cached installer has up-to-date version {falconMetadata.Version}.");
				}
			}
			catch (Exception e)
			{
				this.log.Error("Error while updating cached installer", e);
				// UpdateCachedFalconException is already logged where it is thrown, so it is
				// logged a second time here before being rethrown unchanged.
				throw;
			}
		}

		protected virtual InstallerMetadata GetInstallerMetadata(InstallerModel falconMetadata)
		{
			if (falconMetadata == null)
			{
				string error = "Product Catalog doesn't contain Falcon installer metadata.";
				this.log.Error(error);

				throw new UpdateCachedFalconException(error);
			}

			// A successful TryFormatUri with BitsURI overwrites Repository on the passed
			// InstallerModel itself.
			if (falconMetadata.Repository.TryFormatUri(this.options.BitsURI, out Uri uri))
			{
				falconMetadata.Repository = uri;
			}

			return new InstallerMetadata
			{
				Version = falconMetadata.Version,
				Uri = falconMetadata.Repository,
				Checksum = falconMetadata.Checksum
			};
		}

		protected virtual void DownloadInstaller(InstallerMetadata installerMetadata)
		{
			// CancellationToken.None makes the download uncancellable from here, and a blank path
			// signals failure.
			string installerFullPath = this.autoUpdateDownloader.DownloadWithRetry(installerMetadata, CancellationToken.None);
			if (string.IsNullOrWhiteSpace(installerFullPath))
			{
				string err = "Cached installer couldn't be updated - error while downloading.";
				this.log.Error(err);
				throw new UpdateCachedFalconException(err);
			}

			CopyInstallerAndSaveRegistry(installerFullPath, installerMetadata.Version);
		}

		protected virtual void CopyInstallerAndSaveRegistry(string sourceInstallerPath, Version newInstallerVersion)
		{
			// The path depends only on the version, so any existing file there counts as cached.
			string newInstallerPath = installerCopier.GetCachedInstallerName(newInstallerVersion);

			if (this.file.Exists(newInstallerPath))
			{
				this.log.Info($"File '{newInstallerPath}' is already in installers cache. Nothing to copy.");
			}
			else
			{
				directory.CreateDirectory(System.IO.Path.GetDirectoryName(newInstallerPath));
				this.file.Copy(sourceInstallerPath, newInstallerPath, true);
				this.log.Info($"Installer exe was successfully copied to {newInstallerPath}");
			}

			// Runs in both branches, so the registry points at the cached path even when no copy
			// was made.
			this.installerVersionRegistryStore.WriteLatestInstallerInfo(newInstallerPath);
		}
	}
}
