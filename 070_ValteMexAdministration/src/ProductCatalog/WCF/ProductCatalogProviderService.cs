/*
 * WCF singleton that serves the product catalog, its version, installer metadata and a database
 * copy of the catalog, and turns known provider failures into typed faults. A large catalog is
 * sent as a stream in pieces. A call with offset 0 serializes the whole catalog once, gzipped if
 * asked, into a pooled memory stream, caches it in MemoryCache.Default under the caller's nonce
 * for 30 minutes, and returns a copy. Later calls with the same nonce and a positive offset return
 * a copy from that offset and renew the cache entry. DisposeProductCatalogStream removes the
 * cached stream and disposes it. Calls may run concurrently, so each cached stream is locked while
 * its position is changed and read.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.ServiceModel;
using System.Text;
using Microsoft.IO;
using Newtonsoft.Json;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel.Exceptions;
using System.Runtime.Caching;
using ValteMex.Administration.Contract.WCF;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.InstalledProducts;
using ValteMex.Administration.Parser;
using ValteMex.Administration.Contract.Exceptions;
using ValteMex.Administration.ProductCatalog.Model;
using System.Buffers;
using System.Threading;

// ReSharper disable InvertIf - to many false positives
// ReSharper disable ConvertIfStatementToReturnStatement - to many false positives
// ReSharper disable LoopCanBeConvertedToQuery - to many false positives

namespace ValteMex.Administration.ProductCatalog.WCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true, AutomaticSessionShutdown = true, UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class ProductCatalogProviderService : IProductCatalogProviderService
    {
        /// <summary>
        /// Size in bytes of each read in CopyStreamFrom.
        /// </summary>
        private const int BlockSize = 65536;

        private readonly IProductCatalogProviderWithJsonAccess productCatalogProviderWithJsonAccess;
        private readonly IInstallerMetadataProviderForSwa installerMetadataProviderForSwa;
        private readonly IDatabaseProductCatalogProvider databaseProductCatalogProvider;
        private readonly IMainPollerInstalledProductsProvider mainPollerInstalledPackagesProvider;
        private readonly ILogger logger;
        private readonly RecyclableMemoryStreamManager streamManager;
        private readonly MemoryCache memoryCache;
        /// <summary>
        /// Fixed tag passed with every stream taken from the manager, together with a label built
        /// from the nonce.
        /// </summary>
        private readonly Guid streamTrackingGuid = new Guid("57BBCF79-7EE4-49E6-8901-5DF26C9222BF");

        /// <summary>
        /// Uses a new RecyclableMemoryStreamManager. The other constructor accepts one from the
        /// caller.
        /// </summary>
        public ProductCatalogProviderService(
            IProductCatalogProviderWithJsonAccess productCatalogProviderWithJsonAccess,
            IInstallerMetadataProviderForSwa installerMetadataProviderForSwa,
            IDatabaseProductCatalogProvider databaseProductCatalogProvider,
            IMainPollerInstalledProductsProvider mainPollerInstalledPackagesProvider,
            Func<Type, ILogger> loggerFactory)
            : this(productCatalogProviderWithJsonAccess, installerMetadataProviderForSwa, loggerFactory, databaseProductCatalogProvider, mainPollerInstalledPackagesProvider, new RecyclableMemoryStreamManager())
        {
        }

        public ProductCatalogProviderService(
            IProductCatalogProviderWithJsonAccess productCatalogProviderWithJsonAccess,
            IInstallerMetadataProviderForSwa installerMetadataProviderForSwa,
            Func<Type, ILogger> loggerFactory,
            IDatabaseProductCatalogProvider databaseProductCatalogProvider,
            IMainPollerInstalledProductsProvider mainPollerInstalledPackagesProvider,
            RecyclableMemoryStreamManager streamManager)
        {
            Contract.Utils.Require.NotNull(productCatalogProviderWithJsonAccess, nameof(productCatalogProviderWithJsonAccess));
            Contract.Utils.Require.NotNull(installerMetadataProviderForSwa, nameof(installerMetadataProviderForSwa));
            Contract.Utils.Require.NotNull(loggerFactory, nameof(loggerFactory));
            Contract.Utils.Require.NotNull(streamManager, nameof(streamManager));
            Contract.Utils.Require.NotNull(databaseProductCatalogProvider, nameof(databaseProductCatalogProvider));
            Contract.Utils.Require.NotNull(mainPollerInstalledPackagesProvider, nameof(mainPollerInstalledPackagesProvider));
            this.productCatalogProviderWithJsonAccess = productCatalogProviderWithJsonAccess;
            this.installerMetadataProviderForSwa = installerMetadataProviderForSwa;
            this.databaseProductCatalogProvider = databaseProductCatalogProvider;
            this.mainPollerInstalledPackagesProvider = mainPollerInstalledPackagesProvider;
            this.logger = loggerFactory.Invoke(GetType());
            this.streamManager = streamManager;
            this.memoryCache = GetOrCreateMemoryCache();
        }

        public string GetProductCatalogJson()
        {
            try
            {
                this.logger.Info("Getting Product Catalog json");

                string productCatalogJson = this.productCatalogProviderWithJsonAccess.GetProductCatalogJson();

                this.logger.Debug("Returning Product Catalog json");

                return productCatalogJson;
            }
            catch (FailedToGetProductCatalogException ex)
            {
                this.logger.Error("Failed to get Product Catalog json", ex);

                // Only FailedToGetProductCatalogException becomes a fault. Any other exception
                // propagates unchanged.
                throw new FaultException<FailedToGetProductCatalogException>(ex, new FaultReason("Cannot get Product Catalog"));
            }
        }

        /// <summary>
        /// Only a positive offset uses the cache. An offset of 0, or a negative one, always builds
        /// a new catalog stream, and Set replaces any entry already cached under the same nonce.
        /// </summary>
        public Stream GetProductCatalogStream(bool gzip, string nonce, long offset)
        {
            // Continuation request: Return stream from cache
            if (offset > 0)
            {
                return GetProductCatalogPartialStreamFrom(nonce, offset);
            }

            try
            {
                // Request with new nonce
                // 1. Create Stream with full Product Catalog (~_)
                // 2. Cache (~_)
                // 3. Provide Stream from start of file/cache (~offset=0)

                this.logger.InfoFormat("Getting Product Catalog model {0}", nonce);
                var productCatalogModel = this.productCatalogProviderWithJsonAccess.GetProductCatalogModel();

                this.logger.DebugFormat("Getting Product Catalog stream {0}", nonce);
                var serializer = JsonSerializer.Create(DefaultJsonSerializerSettings.Instance);
                var stream = this.streamManager.GetStream(this.streamTrackingGuid, nonce + ":catalog");
                try
                {
                    // The memory stream stays open in both cases. Without gzip the writer leaves
                    // it open. With gzip the writer disposes the GZipStream, which writes its
                    // final block, and the GZipStream was created with leaveOpen.
                    using (var writer = new StreamWriter(gzip ? new GZipStream(stream, CompressionLevel.Fastest, true) : stream, Encoding.UTF8, 1024, !gzip))
                    {
                        serializer.Serialize(writer, productCatalogModel);
                    }

                    this.logger.DebugFormat("Caching Product Catalog stream {0}, {1} bytes", nonce, stream.Length);
                    // Locks on the same object that continuation calls lock, so position changes
                    // and copies of one stream never interleave.
                    lock (stream)
                    {
                        stream.Position = 0;
                        // We are not allowed to reuse the input stream per the WCF docs
                        var result = this.streamManager.GetStream(this.streamTrackingGuid, nonce + ":result");
                        CopyStreamFrom(stream, result);
                        // Absolute expiry 30 minutes from now. Each continuation call pushes it
                        // forward again.
                        this.memoryCache.Set(nonce, stream, DateTimeOffset.UtcNow + TimeSpan.FromMinutes(30));

                        this.logger.DebugFormat("Returning Product Catalog stream {0}, {1} from {2}", nonce, stream.Length, offset);
                        result.Position = 0;
                        return result;
                    }
                }
                catch
                {
                    // Releases the pooled stream on any failure in this block, then rethrows.
                    stream.Dispose();
                    throw;
                }
            }
            catch (FailedToGetProductCatalogException ex)
            {
                this.logger.Error("Failed to get Product Catalog stream", ex);
                throw new FaultException<FailedToGetProductCatalogException>(ex, new FaultReason("Cannot get Product Catalog"));
            }
        }

        /// <summary>
        /// Offsets count bytes of the stored stream, which are compressed bytes if the first call
        /// asked for gzip. Example: with a 200000-byte cached stream and offset 65536, the result
        /// holds the last 134464 bytes.
        /// </summary>
        private Stream GetProductCatalogPartialStreamFrom(string nonce, long offset)
        {
            // Continuation request with non empty nonce
            // 1. Check nonce in cache (throw or empty stream if nonce not found)
            // 2. Return Stream from offset (+~offset)

            if (string.IsNullOrWhiteSpace(nonce))
            {
                this.logger.ErrorFormat("Nonce must not be empty for non-zero Offset {0}", offset);
                throw new ArgumentException("Nonce must not be empty for non-zero Offset", nameof(nonce));
            }

            // An expired or unknown nonce, or an entry that is not a stream, becomes a
            // StreamNonceNotFoundException fault.
            if (this.memoryCache.Get(nonce) is not Stream stream)
            {
                this.logger.WarnFormat("Stream for nonce {0} and offset {1} not found.", nonce, offset);
                throw new FaultException<StreamNonceNotFoundException>(new StreamNonceNotFoundException(nonce), nonce);
            }

            this.logger.InfoFormat("Getting Product Catalog stream {0}, {1} from {2}", nonce, stream.Length, offset);
            lock (stream)
            {
                try
                {
                    stream.Position = offset;
                    var result = this.streamManager.GetStream(this.streamTrackingGuid, $"{nonce}:{offset}");
                    CopyStreamFrom(stream, result);
                    this.memoryCache.Set(nonce, stream, DateTimeOffset.UtcNow + TimeSpan.FromMinutes(30));

                    this.logger.DebugFormat("Returning Product Catalog stream {0}, {1} from {2}, {3} bytes", nonce, stream.Length, offset, result.Length);
                    result.Position = 0;
                    return result;
                }
                catch (Exception ex)
                {
                    // Any failure while positioning or copying removes the entry from the cache,
                    // disposes it, and reports the nonce as not found.
                    using var _ = this.memoryCache.Remove(nonce) as IDisposable;
                    this.logger.WarnFormat("Stream for nonce {0} and offset {1} not usable. {2}", nonce, offset, ex);
                    throw new FaultException<StreamNonceNotFoundException>(new StreamNonceNotFoundException(nonce), ex.ToString());
                }
            }
        }

        /// <summary>
        /// Blank nonces are ignored. Removal disposes the cached stream if one exists, and any
        /// exception is only logged, so this call does not fault.
        /// </summary>
        public void DisposeProductCatalogStream(string nonce)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(nonce))
                {
                    using var _ = this.memoryCache.Remove(nonce) as IDisposable;
                    this.logger.DebugFormat("Stream for nonce {0} disposed.", nonce);
                }
            }
            catch (Exception e)
            {
                this.logger.WarnFormat("Stream for nonce {0} disposal failed. {1}", nonce, e);
            }
        }

        public ProductCatalogVersion GetProductCatalogVersion()
        {
            try
            {
                this.logger.Info("Getting Product Catalog version");

                var productCatalogVersion = this.productCatalogProviderWithJsonAccess.GetProductCatalogVersion();

                this.logger.Debug("Returning Product Catalog version");

                return productCatalogVersion;
            }
            catch (FailedToGetProductCatalogException ex)
            {
                this.logger.Error("Failed to get Product Catalog version", ex);

                throw new FaultException<FailedToGetProductCatalogException>(ex, new FaultReason("Cannot get Product Catalog"));
            }
        }

        public ProductCatalogModel GetProductCatalogFromDb()
        {
            try
            {
                // Uses the version of the first product from the main poller with the dots
                // removed, so 1.2.3 becomes 123. Any exception here or in the database lookup is
                // logged and gives a null result instead of a fault.
                var version = this.mainPollerInstalledPackagesProvider.GetProducts().FirstOrDefault().Version;
                var dbVersionInt = int.Parse(version.ToString().Replace(".", ""));
                this.logger.Info($"Trying to retrieve Product Catalog version {version} from the DB");

                var productCatalogModel = this.databaseProductCatalogProvider.GetProductCatalogModel(dbVersionInt);

                this.logger.Debug($"The Product Catalog version {version} was successfully retrieved from DB");

                return productCatalogModel;
            }
            catch ( Exception ex )
            {
                this.logger.Error("Unable to retrieve Product Catalog from DB", ex);

                return null;
            }
        }

        public InstallerMetadataDto GetInstallerMetadata()
        {
            try
            {
                this.logger.Info("Getting installer metadata");

                var metadata = this.installerMetadataProviderForSwa.GetInstallerMetadata();

                this.logger.Debug("Returning installer metadata");

                return metadata;
            }
            catch (CannotGetInstallerMetadataException ex)
            {
                this.logger.Error("Failed to get installer metadata", ex);
                // This fault carries no explicit fault reason, unlike the catalog faults.
                throw new FaultException<CannotGetInstallerMetadataException>(ex);
            }
        }

        /// <summary>
        /// Copies from the source's current position to its end, writing at the target's current
        /// position. Each read is capped at BlockSize because the rented array may be larger.
        /// </summary>
        private static void CopyStreamFrom(Stream source, Stream target)
        {
            var buffer = ArrayPool<byte>.Shared.Rent(BlockSize);
            try
            {
                int bytesRead;
                while ((bytesRead = source.Read(buffer, 0, BlockSize)) > 0)
                {
                    target.Write(buffer, 0, bytesRead);
                }
            }
            finally
            {
                ArrayPool<byte>.Shared.Return(buffer);
            }
        }


        /// <summary>
        /// MemoryCache.Default is created on first access. Suppressing execution context flow
        /// around that access keeps the calling thread's context out of the background work the
        /// cache starts.
        /// </summary>
        private static MemoryCache GetOrCreateMemoryCache()
        {
            // SuppressFlow throws when flow is already suppressed, so in that case the property is
            // read directly.
            if (ExecutionContext.IsFlowSuppressed())
            {
                return MemoryCache.Default;
            }

            using (ExecutionContext.SuppressFlow())
            {
                return MemoryCache.Default;
            }
        }
    }
}
