/*
 * Fetches the product catalog and its version from the main poller for a scalability engine host,
 * and each call uses a new service proxy from the injected factory. GetProductCatalogModel
 * downloads a gzip stream into one pooled memory stream, decompresses it and parses it. When the
 * service lacks the stream action, it parses a JSON payload instead. All attempts of one call
 * share a nonce, the memory stream and a retry counter that only failures without read progress
 * consume. Hosts other than the administration service also pull installer metadata to configure
 * auto-update, and security and catalog-missing faults are turned into installer exceptions.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel.Exceptions;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Exceptions;
using ValteMex.Administration.Parser;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.ProductCatalog.Model.Metadata;
using System;
using System.Buffers;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Threading;
using Microsoft.IO;
using System.ServiceModel;

namespace ValteMex.Administration.DataProviders
{
    /// <summary>
    /// Provides access to <see cref="ProductCatalogModel"/> from scalability engine, using <see cref="ISwAdminInternalProxyFactoryWrapper"/>
    /// </summary>
    public class ScalabilityEngineProductCatalogProvider : IScalabilityEngineProductCatalogProvider, IProductCatalogProviderWithMetadata
    {
        private readonly ISwAdminInternalProxyFactoryWrapper adminInternalProxyFactory;
        private readonly IAutoUpdateInstallationSession autoUpdateInstallationSession;
        private readonly IHostConfiguration hostConfiguration;
        private readonly IParser<ProductCatalogModel> productCatalogParser;
        private readonly ITranslator translator;
        private readonly IMainPollerHostNameProvider mainPollerHostNameProvider;
        private readonly IOptions options;
        private readonly RecyclableMemoryStreamManager streamManager;
        private readonly ILogger logger;
        /// <summary>
        /// Fixed identifier handed to the stream manager, together with each download's nonce, when
        /// a pooled stream is requested.
        /// </summary>
        private readonly Guid streamTrackingGuid = new Guid("EE2DE46E-A26C-4065-9B4C-535819C21707");

        /// <summary>
        /// Uses a RecyclableMemoryStreamManager of its own, so pooled buffers aren't shared with
        /// other code.
        /// </summary>
        public ScalabilityEngineProductCatalogProvider(
            ISwAdminInternalProxyFactoryWrapper adminInternalProxyFactory,
            IAutoUpdateInstallationSession autoUpdateInstallationSession,
            IHostConfiguration hostConfiguration,
            IParser<ProductCatalogModel> productCatalogParser,
            ITranslator translator,
            IMainPollerHostNameProvider mainPollerHostNameProvider,
            IOptions options,
            Func<Type, ILogger> loggerFactory)
            : this(adminInternalProxyFactory, autoUpdateInstallationSession, hostConfiguration, productCatalogParser, translator, mainPollerHostNameProvider, options, loggerFactory, new RecyclableMemoryStreamManager())
        {
        }

        /// <summary>
        /// Takes the stream manager from outside so callers can share or substitute a pool; every
        /// argument is checked with Require.NotNull before anything is stored.
        /// </summary>
        public ScalabilityEngineProductCatalogProvider(
            ISwAdminInternalProxyFactoryWrapper adminInternalProxyFactory,
            IAutoUpdateInstallationSession autoUpdateInstallationSession,
            IHostConfiguration hostConfiguration,
            IParser<ProductCatalogModel> productCatalogParser,
            ITranslator translator,
            IMainPollerHostNameProvider mainPollerHostNameProvider,
            IOptions options,
            Func<Type, ILogger> loggerFactory, RecyclableMemoryStreamManager streamManager)
        {
            Require.NotNull(adminInternalProxyFactory, nameof(adminInternalProxyFactory));
            Require.NotNull(autoUpdateInstallationSession, nameof(autoUpdateInstallationSession));
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));
            Require.NotNull(productCatalogParser, nameof(productCatalogParser));
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(mainPollerHostNameProvider, nameof(mainPollerHostNameProvider));
            Require.NotNull(options, nameof(options));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(streamManager, nameof(streamManager));

            this.adminInternalProxyFactory = adminInternalProxyFactory;
            this.autoUpdateInstallationSession = autoUpdateInstallationSession;
            this.hostConfiguration = hostConfiguration;
            this.productCatalogParser = productCatalogParser;
            this.translator = translator;
            this.mainPollerHostNameProvider = mainPollerHostNameProvider;
            this.options = options;
            this.streamManager = streamManager;
            // The logger is created for the runtime type, so a subclass logs under its own name.
            logger = loggerFactory(GetType());
        }

        /// <summary>
        /// Gets information about product catalog version from main poller
        /// </summary>
        /// <returns><see cref="ProductCatalogVersion"/></returns>
        public ProductCatalogVersion GetProductCatalogVersion()
        {
            // Only two faults are translated here; any other exception from creating or calling
            // the proxy reaches the caller unchanged.
            try
            {
                // This proxy is released by its using block, not by DisposeCommunicationObject as
                // in the download loop.
                using (IProductCatalogProviderServiceProxy productCatalogProviderServiceProxy = GetProductCatalogProviderServiceProxy())
                {
                    return productCatalogProviderServiceProxy.GetProductCatalogVersion();
                }
            }
            catch (System.ServiceModel.Security.MessageSecurityException)
            {
                // A message security failure is reported with the main poller's host name, looked
                // up at this point.
                throw VersionSecurityException.CreateException(translator, mainPollerHostNameProvider.GetMainPollerHostName());
            }
            catch (FaultException<FailedToGetProductCatalogException>)
            {
                throw new MainPollerConnectionFailedException("The Product Catalog file is missing on the primary ValteMex Platform server. Run the installer on the primary ValteMex Platform server, and then rerun the installer on this new server.");
            }
        }

        /// <summary>
        /// Gets full product catalog from main poller
        /// </summary>
        /// <param name="metadata">Product catalog version information which indicate what product catalog need to get</param>
        /// <returns><see cref="ProductCatalogModel"/></returns>
        public ProductCatalogModel GetProductCatalogModel(ProductCatalogVersion metadata)
        {
            // The "N" format gives 32 hex digits without hyphens; the same nonce identifies the
            // download to the service and tags the pooled stream for every retry of this call.
            string downloadNonce = Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);
            try
            {
                using (MemoryStream catalogStream = streamManager.GetStream(streamTrackingGuid, downloadNonce))
                {
                    // Budget of attempts that end with no read progress; failures in the middle of
                    // reading don't consume it, so the loop can run more than three times.
                    int retries = 3;

                    while (retries > 0)
                    {
                        // The logged length is how many bytes are already held from earlier
                        // attempts: zero on the first pass or after a reset.
                        logger.InfoFormat("Download for nonce {0} from {1}.", downloadNonce, catalogStream.Length);

                        // Holds the count from the last Read and is read by
                        // ReportFailureAndCheckContinue. It is above zero only when an exception
                        // hits between chunks, because a finished read loop leaves it at zero.
                        int readBytes = 0;
                        // A new proxy is created for each attempt, so a faulted channel from the
                        // previous one is never reused; the finally below disposes it.
                        IProductCatalogProviderServiceProxy proxy = GetProductCatalogProviderServiceProxy();
                        try
                        {
                            // The transient communication catches after this block report the
                            // failure without resetting the stream. The next attempt then asks
                            // only for what follows the bytes already held, after the finally
                            // disposes the proxy and the loop sleeps.
                            try
                            {
                                ProductCatalogModel productCatalog;
                                try
                                {
                                    // Rent may return a larger array, but reads are capped at
                                    // 65536 bytes so only that much is used; the finally returns
                                    // the array to the shared pool even when reading throws.
                                    byte[] buffer = ArrayPool<byte>.Shared.Rent(65536);
                                    try
                                    {
                                        // The current length goes to the service with the nonce,
                                        // so after a non-resetting failure the service is told how
                                        // many bytes are already stored.
                                        using (Stream source = proxy.GetProductCatalogStream(true, downloadNonce, catalogStream.Length))
                                        {
                                            while ((readBytes = source.Read(buffer, 0, 65536)) > 0)
                                            {
                                                catalogStream.Write(buffer, 0, readBytes);
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        ArrayPool<byte>.Shared.Return(buffer);
                                    }

                                    try
                                    {
                                        // Releasing the server-side stream is best effort: the
                                        // download is already complete, so a failure here is only
                                        // logged as a warning and parsing still goes ahead.
                                        proxy.DisposeProductCatalogStream(downloadNonce);
                                        logger.InfoFormat("Download for nonce {0} completed, {1} bytes.", downloadNonce, catalogStream.Length);
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.WarnFormat("Download for nonce {0} completed, {1} bytes. {2}", downloadNonce, catalogStream.Length, ex);
                                    }

                                    // Rewinds to the start of the written data; the GZipStream is
                                    // told to leave the memory stream open so its disposal stays
                                    // with the outer using.
                                    catalogStream.Position = 0;
                                    using (GZipStream decompressor = new GZipStream(catalogStream, CompressionMode.Decompress, true))
                                    {
                                        productCatalog = productCatalogParser.Parse(decompressor);
                                    }
                                }
                                catch (ActionNotSupportedException ex) when (ReportFailureAndCheckContinue(ex, reset: true))
                                {
                                    // Stream method isn't available, so try the Json model instead
                                    productCatalog = GetProductCatalogJson(proxy);
                                }
                                catch (StreamNonceNotFoundException ex) when (ReportFailureAndCheckContinue(ex, reset: true))
                                {
                                    // The filter has already cleared the stream; continue still
                                    // runs the finally that disposes the proxy but skips the retry
                                    // delay at the bottom of the loop.
                                    continue;
                                }
                                catch (FaultException<StreamNonceNotFoundException> ex) when (ReportFailureAndCheckContinue(ex, reset: true))
                                {
                                    // The same unknown-nonce case, arriving as a service fault, is
                                    // handled the same way.
                                    continue;
                                }

                                // The metadata call uses the same proxy before it is disposed; a
                                // CannotGetInstallerMetadataException fault from it surfaces
                                // through the outer catch.
                                if (!hostConfiguration.IsAdministrationService)
                                {
                                    logger.Debug("Getting get installer metadata from administration service");
                                    InstallerMetadata installerMetadata = proxy.GetInstallerMetadata().ToInstallerMetadata();
                                    logger.Debug("Configuring auto-update installation session");
                                    autoUpdateInstallationSession.ConfigureAutoupdate(installerMetadata);
                                }

                                // Reached only after parsing and, where required, auto-update
                                // configuration have both succeeded.
                                return productCatalog;
                            }
                            catch (ServerTooBusyException ex) when (ReportFailureAndCheckContinue(ex, reset: false)) { /* fall through to next iteration */ }
                            catch (ChannelTerminatedException ex) when (ReportFailureAndCheckContinue(ex, reset: false)) { /* fall through to next iteration */ }
                            catch (ServiceActivationException ex) when (ReportFailureAndCheckContinue(ex, reset: false)) { /* fall through to next iteration */ }
                            catch (CommunicationObjectAbortedException ex) when (ReportFailureAndCheckContinue(ex, reset: false)) { /* fall through to next iteration */ }
                            catch (CommunicationObjectFaultedException ex) when (ReportFailureAndCheckContinue(ex, reset: false)) { /* fall through to next iteration */ }

                            // Runs as an exception filter, before the catch takes the exception,
                            // and decides whether it does; returning false lets the exception
                            // leave the method through the outer catches.
                            bool ReportFailureAndCheckContinue(Exception error, bool reset)
                            {
                                // When the current attempt made progress, a warning is logged and
                                // the counter is left alone.
                                if (readBytes > 0)
                                {
                                    logger.WarnFormat("Download for nonce {0} failed, {1} bytes, {2} retries remain. {3}", downloadNonce, catalogStream.Length, retries, error);
                                }
                                else
                                {
                                    // The postfix decrement logs the count before it drops.
                                    // Example: with 3 left and nothing read, the log says 3
                                    // retries remain, retries becomes 2 and the filter returns
                                    // true; with 1 left it becomes 0 and the exception propagates.
                                    logger.ErrorFormat("Download for nonce {0} failed, {1} bytes, {2} retries remain. {3}", downloadNonce, catalogStream.Length, retries--, error);
                                }

                                // if retries remain, reset the stream
                                if (retries > 0 && reset)
                                {
                                    // Discards partial data so the next attempt starts at length
                                    // zero; this is skipped when no retries remain, because the
                                    // exception is about to propagate.
                                    catalogStream.Position = 0;
                                    catalogStream.SetLength(0);
                                }

                                return retries > 0;
                            }
                        }
                        finally
                        {
                            // Runs on success, on continue and on a propagating exception, so
                            // every proxy created at the top of the loop is closed or aborted.
                            DisposeCommunicationObject(proxy);
                        }
                        // The delay only follows the transient communication failures; success
                        // returns and the unknown-nonce cases continue before reaching it.
                        Thread.Sleep(TimeSpan.FromSeconds(options.DownloadAutoRetryDelayInSeconds));
                    }

                    // if we get here, all attempts failed and yet no exception was thrown
                    throw new FailedToGetProductCatalogException();
                }
            }
            catch (System.ServiceModel.Security.MessageSecurityException)
            {
                // Also covers security failures from the installer metadata call.
                throw VersionSecurityException.CreateException(translator, mainPollerHostNameProvider.GetMainPollerHostName());
            }
            catch (FaultException<FailedToGetProductCatalogException>)
            {
                throw new MainPollerConnectionFailedException("The Product Catalog file is missing on the primary ValteMex Platform server. Run the installer on the primary ValteMex Platform server, and then rerun the installer on this new server.");
            }
            catch (FaultException<CannotGetInstallerMetadataException>)
            {
                // The fault is replaced by a new local exception, so the fault detail isn't
                // carried along.
                throw new CannotGetInstallerMetadataException();
            }
        }

        /// <summary>
        /// Fallback for services without the stream action: the whole catalog comes back as one
        /// JSON string and goes through the parser's string overload.
        /// </summary>
        private ProductCatalogModel GetProductCatalogJson(IProductCatalogProviderServiceProxy productCatalogProviderServiceProxy)
        {
            string json = productCatalogProviderServiceProxy.GetProductCatalogJson();

            ProductCatalogModel productCatalog = productCatalogParser.Parse(json);
            return productCatalog;
        }

        /// <summary>
        /// Tries a graceful Close when the channel is open or opening, then aborts whenever it
        /// hasn't reached Closed, which covers faulted channels and a Close that failed. Exceptions
        /// from either step are only logged as warnings, so cleanup in a finally doesn't replace
        /// the exception being handled.
        /// </summary>
        private void DisposeCommunicationObject(ICommunicationObject communicationObject)
        {
            try
            {
                if (communicationObject.State == CommunicationState.Opened || communicationObject.State == CommunicationState.Opening)
                {
                    communicationObject.Close();
                }
            }
            catch (Exception ex)
            {
                logger.WarnFormat("{0}: {1}", ex.GetType().FullName, ex.Message);
            }

            try
            {
                if (communicationObject.State != CommunicationState.Closed)
                {
                    communicationObject.Abort();
                }
            }
            catch (Exception ex)
            {
                logger.WarnFormat("{0}: {1}", ex.GetType().FullName, ex.Message);
            }
        }

        /// <summary>
        /// Each call asks the factory for a new proxy, and the caller owns and disposes it.
        /// </summary>
        private IProductCatalogProviderServiceProxy GetProductCatalogProviderServiceProxy()
        {
            return adminInternalProxyFactory.CreateProductCatalogProviderServiceProxy();
        }
    }
}
