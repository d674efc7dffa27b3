/*
 * Loads the product catalog from a local file or a web URL, decompresses it when the URI ends in
 * .zip, and caches the deserialized model. The catalog is loaded on the first call to
 * GetProductCatalogModel. Those reads and IsLoaded run under the refresh service's lock, and Reset
 * clears the cache so the next call reloads it. The provider registers itself with the refresh
 * service in the constructor so it can receive resets.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using Newtonsoft.Json;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel.Proxy;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Parser;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.DataProviders
{
    public class JsonFileBasedProductCatalogProvider : IProductCatalogProvider, IProductCatalogModelProvider, IResetable
    {
        private readonly IRefreshService refreshService;
        private readonly IRequestFactory requestFactory;
        private readonly Uri catalogUri;
        /// <summary>
        /// Null means the catalog has not been loaded yet or was cleared by Reset.
        /// </summary>
        private ProductCatalogModel productCatalogModel;

        public JsonFileBasedProductCatalogProvider(IRefreshService refreshService, IRequestFactory requestFactory, Uri catalogUri)
        {
            Require.NotNull(refreshService, nameof(refreshService));
            Require.NotNull(requestFactory, nameof(requestFactory));
            Require.NotNull(catalogUri, nameof(catalogUri));
            
            this.refreshService = refreshService;
            this.requestFactory = requestFactory;
            this.catalogUri = catalogUri;
            this.refreshService.Subscribe(this);
        }

        public ProductCatalogModel GetProductCatalogModel()
        {
            using (this.refreshService.LockRefresh())
            {
                // A failed load leaves the field null, so the next call tries again instead of
                // caching the error.
                if (this.productCatalogModel == null)
                {
                    try
                    {
                        this.productCatalogModel = this.RetrieveProductCatalog();
                    }
                    catch (Exception e)
                    {
                        throw new InvalidOperationException(
                            $"Cannot read product catalog model from '{this.catalogUri.AbsolutePath}'", e);
                    }
                }
                return this.productCatalogModel;
            }
        }

        public bool IsLoaded
        {
            get
            {
                using (this.refreshService.LockRefresh())
                {
                    return this.productCatalogModel != null;
                }
            }
        }

        /// <summary>
        /// Every refresh type clears the cache, and the clear happens without taking the refresh
        /// lock.
        /// </summary>
        public void Reset(RefreshType type)
        {
            this.productCatalogModel = null;
        }

        /// <inheritdoc />
        public int GetVersion()
        {
            // This takes the lock again around GetProductCatalogModel, which locks as well, so it
            // relies on LockRefresh allowing nested use. A load failure arrives wrapped twice.
            using (this.refreshService.LockRefresh())
            {
                try
                {
                    return this.GetProductCatalogModel().Version;
                }
                catch (Exception e)
                {
                    throw new InvalidOperationException(
                        $"Cannot read product catalog model from '{this.catalogUri.AbsolutePath}'. Method {nameof(this.GetVersion)}() failed",
                        e);
                }
            }
        }

        private ProductCatalogModel RetrieveProductCatalog()
        {
            // The extension test ignores case. For example, ".../catalog.ZIP" is treated as
            // compressed.
            var isZipFile = Path
                                .GetExtension(this.catalogUri.AbsoluteUri)
                                .ToLowerInvariant() == ".zip";
            return isZipFile ? this.GetCatalogFromZip() : this.GetCatalogFromJson();
        }

        private Stream GetCatalogStream()
        {
            return this.catalogUri.IsFile ? this.GetCatalogStreamFromFile() : this.GetCatalogStreamFromUrl();
        }

        private ProductCatalogModel GetCatalogFromZip()
        {
            using (var stream = this.GetCatalogStream())
            {
                // The content is decoded with GZipStream, so a .zip catalog must be
                // gzip-compressed data, not a zip archive.
                using (var gzip = new GZipStream(stream, CompressionMode.Decompress))
                {
                    return GetCatalogFromStream(gzip);
                }
            }
        }

        private ProductCatalogModel GetCatalogFromJson()
        {
            using (var stream = this.GetCatalogStream())
            {
                return GetCatalogFromStream(stream);
            }
        }

        private static ProductCatalogModel GetCatalogFromStream(Stream stream)
        {
            // Disposing the readers also closes the underlying stream. The callers' using blocks
            // dispose the same stream again.
            using (var streamReader = new StreamReader(stream))
            {
                using (var jsonTextReader = new JsonTextReader(streamReader))
                {
                    return JsonSerializer.Create(DefaultJsonSerializerSettings.Instance).Deserialize<ProductCatalogModel>(jsonTextReader);
                }
            }
        }

        private Stream GetCatalogStreamFromFile()
        {
            // FileShare.Read lets other readers open the catalog file while it is being read.
            return new FileStream(this.catalogUri.LocalPath, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        /// <summary>
        /// Retrieves the catalog from the WEBAPI on the web via HTTP.
        /// </summary>
        /// <returns>Catalog stream.</returns>
        private Stream GetCatalogStreamFromUrl()
        {
            var request = this.requestFactory.CreateRequest(this.catalogUri);
            request.Timeout = 15000; // 15 seconds
            // GetResponse throws WebException for most error statuses. This check also rejects any
            // other non-200 status, such as 204.
            var response = (HttpWebResponse)request.GetResponse();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                var statusCode = response.StatusCode;
                response.Dispose();
                throw new InvalidOperationException(
                    $"Cannot read content from webapi: status code {statusCode}");
            }

            // The caller owns the returned stream. Disposing it, as the using blocks above do,
            // releases the response.
            return response.GetResponseStream();
        }
    }
}
