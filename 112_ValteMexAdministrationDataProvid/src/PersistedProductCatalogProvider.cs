/*
 * Serves the product catalog from the cache files that the persistence provider keeps in the local
 * assembly directory and in the installers location, and writes new catalogs into that cache. When
 * catalog download is off, reads return the first cached catalog found, local before installers.
 * Otherwise they return the catalog with the highest Version. The version lookup applies the same
 * choice to versions read straight from the files. Every cache access runs under one instance
 * lock, so reads and writes made through this instance never overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.WebApi;

namespace ValteMex.Administration.DataProviders
{
    using SystemInterface.IO;

    public class PersistedProductCatalogProvider : IPersistedProductCatalogProvider, IProductCatalogProviderWithMetadata
    {
        private const string cannotReadProductCatalogFromCacheExceptionMessage = "Cannot read Product Catalog from cache";
        private readonly IPersistenceProvider persistenceProvider;
        private readonly IWebApiProductCatalogProviderSettings productCatalogProviderSettings;
        private readonly IProductCatalogLogger productCatalogLogger;
        private readonly IFile file;
        /// <summary>
        /// Guards cache file access within this instance only; other instances or processes are not
        /// held off by it.
        /// </summary>
        private readonly object productCatalogPersistenceLock = new object();

        public PersistedProductCatalogProvider(
            IPersistenceProvider persistenceProvider, IWebApiProductCatalogProviderSettings productCatalogProviderSettings,
            IProductCatalogLogger productCatalogLogger, IFile file)
        {
            Require.NotNull(persistenceProvider, nameof(persistenceProvider));
            Require.NotNull(productCatalogProviderSettings, nameof(productCatalogProviderSettings));
            Require.NotNull(productCatalogLogger, nameof(productCatalogLogger));
            Require.NotNull(file, nameof(file));
            this.persistenceProvider = persistenceProvider;
            this.productCatalogProviderSettings = productCatalogProviderSettings;
            this.productCatalogLogger = productCatalogLogger;
            this.file = file;
        }

        public ProductCatalogModel GetProductCatalogModel(ProductCatalogVersion metadata)
        {
            // The metadata argument is ignored; the catalog is chosen the same way as by the
            // parameterless overload.
            return GetProductCatalogModel();
        }


        /// <summary>
        /// The version of the cached catalog that GetProductCatalogModel returns, read from the
        /// cache files without loading them whole; null when no cache file holds a version.
        /// </summary>
        public ProductCatalogVersion GetProductCatalogVersion()
        {
            List<int> versions;
            lock (productCatalogPersistenceLock)
            {
                // GetPossibleCachePaths yields the local path before the installers path, and
                // First below relies on that order.
                versions = persistenceProvider.GetPossibleCachePaths<ProductCatalogModel>()
                    .Where(file.Exists)
                    .Select(GetProductCatalogVersion)
                    .Where(version => version.HasValue)
                    .Select(version => version.Value)
                    .ToList();
            }

            if (!versions.Any())
            {
                return null;
            }

            return new ProductCatalogVersion
            {
                DataVersion = productCatalogProviderSettings.DownloadCatalogType == DownloadCatalogType.NoDownload
                    ? versions.First()
                    : versions.Max()
            };
        }

        /// <summary>
        /// Streams the file token by token and returns the first "Version" property value found
        /// outside the skipped sections. It returns null when there is no such property or its
        /// value is JSON null. A value that can't be read as an integer makes ReadAsInt32 throw.
        /// </summary>
        private int? GetProductCatalogVersion(string path)
        {
            var acceptableParents = new [] { "Catalog", "FalconMetadata" };
            using (var textReader = file.OpenText(path))
            using (var reader = new JsonTextReader(textReader.StreamReaderInstance))
            {
                while (reader.Read())
                {
                    if (reader.TokenType == JsonToken.PropertyName && acceptableParents.Contains((string) reader.Value))
                    {
                        // Skipping the whole value of "Catalog" and "FalconMetadata" stops a
                        // "Version" nested inside them from being taken as the catalog version.
                        // After the skip, the reader sits on the value's last token, so the check
                        // below cannot match it.
                        reader.Skip();
                    }

                    if (reader.TokenType == JsonToken.PropertyName && (string) reader.Value == "Version")
                    {
                        return reader.ReadAsInt32();
                    }
                }
            }

            return null;
        }

        public ProductCatalogModel GetProductCatalogModel()
        {
            IEnumerable<ProductCatalogModel> catalogs = null;
            lock (productCatalogPersistenceLock)
            {
                // PersistenceProvider.Retrieve reads the files eagerly into a list, so the
                // selection below works on data already loaded.
                catalogs = persistenceProvider.Retrieve<ProductCatalogModel>();
            }

            var productCatalogModel =
                productCatalogProviderSettings.DownloadCatalogType ==
                DownloadCatalogType.NoDownload
                    ? catalogs
                        .FirstOrDefault()
                    : catalogs
                        .OrderByDescending(x => x.Version)
                        .FirstOrDefault();

            // Also reached when both files are missing or neither could be deserialized, since
            // Retrieve then returns an empty sequence.
            if (productCatalogModel == null)
            {
                throw new InvalidOperationException(cannotReadProductCatalogFromCacheExceptionMessage);
            }

            return productCatalogModel;
        }

        public ProductCatalogModel GetLegacyProductCatalogModel()
        {
            lock (productCatalogPersistenceLock)
            {
                // The "default" key selects the legacy file name. When no legacy file exists, this
                // returns null instead of throwing.
                return persistenceProvider
                    .Retrieve<ProductCatalogModel>("default")
                    .FirstOrDefault();
            }
        }

        public void CacheProductCatalog(ProductCatalogModel model)
        {
            lock (productCatalogPersistenceLock)
            {
                // Persist writes only to the installers location and returns that path. The copy
                // to the log runs inside the lock, so a write through this instance cannot
                // interleave with it.
                var sourceFilePath = persistenceProvider.Persist(model);
                productCatalogLogger.LogProductCatalog(sourceFilePath);
            }
        }
    }
}
