/*
 * Serves the product catalog version through a value cache and resolves the newest matching
 * product installer from the catalog. GetVersionData reads the cache, whose loader is
 * LoadVersionData, which asks the catalog provider for the version and logs it. GetLatestSwa
 * passes that version to GetProductCatalogModel, picks the installer from the highest-versioned
 * entry that has it, reformats its repository address against the BITS URI option and returns
 * version, URI and checksum. Any failure in GetLatestSwa is logged and then rethrown to the
 * caller.
 */
using System;
using System.Linq;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.WebApi;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.ProductCatalog.Model.Metadata;
using ValteMex.Administration.Utils.Caching;
using ValteMex.Administration.Utils.Extensions;

namespace ValteMex.Administration.DataProviders.VersionData
{
    public class VersionDataProvider : IVersionDataProvider
    {
        private readonly IMainPollerProductCatalogProvider catalogProvider;
        private readonly ILogger logger;

        /// <summary>
        /// Created in the constructor with LoadVersionData as its loader and a one-minute span;
        /// GetVersionData goes through it instead of calling the catalog provider directly.
        /// </summary>
        private readonly ValueCache<ProductCatalogVersion> versionData;
        private readonly IOptions options;

        public VersionDataProvider(IMainPollerProductCatalogProvider catalogProvider, Func<Type, ILogger> loggerFactory, IOptions options)
        {
            Require.NotNull(catalogProvider);
            Require.NotNull(loggerFactory);
            Require.NotNull(options);

            this.catalogProvider = catalogProvider;
            this.options = options;

            logger = loggerFactory(GetType());
            // The logger is assigned before the cache is built, so LoadVersionData can log
            // whenever the cache invokes it.
            versionData = new ValueCache<ProductCatalogVersion>(LoadVersionData, TimeSpan.FromMinutes(1));
        }

        public ProductCatalogVersion GetVersionData()
        {
            return versionData.Value;
        }

        public InstallerMetadata GetLatestSwa()
        {
            try
            {
                // Takes the installer from the highest-versioned catalog entry that has a "SWA"
                // product installer; throws if no entry has one, and the error is logged and rethrown.
                var swa = catalogProvider.GetProductCatalogModel(GetVersionData())
                    .Catalog.Where(v => v.Installers.Any(installer => installer.Name == "SWA" && installer.InstallType == ReleaseManagement.Model.ResourceType.Product))
                    .OrderBy(v => v.Version).Last().Installers.First(installer => installer.Name == "SWA" && installer.InstallType == ReleaseManagement.Model.ResourceType.Product);

                // When TryFormatUri succeeds, the repository on the installer object taken from
                // the catalog model is replaced by the formatted URI; otherwise the catalog's own
                // address is returned unchanged.
                if(swa.Repository.TryFormatUri(options.BitsURI, out var uri))
                {
                    swa.Repository = uri;
                }

                var metadata = new InstallerMetadata
                {
                    Version = swa.Version,
                    Uri = swa.Repository,
                    Checksum = swa.Checksum,
                };
                logger.Info($"Latest SWA: {metadata.Version} at {metadata.Uri}");
                return metadata;
            }
            catch (Exception e)
            {
                logger.Error($"Unable to get latest SWA version from catalog", e);
                // A bare throw keeps the original exception and its stack trace, so callers see
                // the real cause rather than a wrapper.
                throw;
            }
        }

        private ProductCatalogVersion LoadVersionData()
        {
            logger.Info($"Loading version data");

            ProductCatalogVersion data = catalogProvider.GetProductCatalogVersion();
            LogVersionData(data);

            return data;
        }

        private void LogVersionData(ProductCatalogVersion data)
        {
            // The null-conditional lets a null version log an empty value instead of throwing.
            logger.Info($"VersionData: {data?.DataVersion}");
        }
    }
}
