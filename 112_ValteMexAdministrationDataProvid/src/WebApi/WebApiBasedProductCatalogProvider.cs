/*
 * Downloads the product catalog from the configured web API endpoint, checks its signature, parses
 * it and derives auto-update settings from it. GetProductCatalogVersion reads the endpoint as text
 * and extracts a version with metadataAccessor. GetProductCatalogModel reads the same endpoint as
 * a stream, copies it into a temp file, validates the JSON signature, parses the model, configures
 * auto-update from the newest RTM default-branch entry and only then applies the time machine
 * filter. A failed signature check is tolerated only when code-signing configuration allows
 * unsigned catalogs or the catalog stage option begins with UAT or RC.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.ProductCatalog.Model.Metadata;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Administration.Parser;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using ValteMex.ReleaseManagement.Model;
using ValteMex.ReleaseManagement.Model.Security;
using TempFileConfig = ValteMex.ReleaseManagement.Model.Security.TempFileConfig;

namespace ValteMex.Administration.DataProviders.WebApi
{
    public class WebApiBasedProductCatalogProvider : IMainPollerProductCatalogProvider, IProductCatalogProviderWithMetadata
    {
        /// <summary>
        /// Relative directory name handed to tempFileService through an explicit conversion to
        /// TempFileConfig.
        /// </summary>
        private const string TempDir = @"ValteMex\SWA\";

        private readonly IParser<ProductCatalogModel> productCatalogParser;
        private readonly IWebApiProductCatalogProviderSettings webApiSettings;
        private readonly ILogger logger;
        private readonly IInternetConnectionChecker internetConnectionChecker;
        private readonly IMetadataAccessor metadataAccessor;
        private readonly IAutoUpdateInstallationSession autoUpdateInstallationSession;
        private readonly IWebApiCommunicationHandler webApiCommunicationHandler;
        private readonly ITimeMachineFilter timeMachineFilter;
        private readonly IAuthentiCodeService authentiCodeService;
        private readonly ITempFileService tempFileService;
        private readonly IOptions options;

        public WebApiBasedProductCatalogProvider(
            IWebApiProductCatalogProviderSettings webApiSettings,
            IParser<ProductCatalogModel> productCatalogParser,
            Func<Type, ILogger> loggerFactory,
            IMetadataAccessor metadataAccessor,
            IAutoUpdateInstallationSession autoUpdateInstallationSession,
            IWebApiCommunicationHandler webApiCommunicationHandler,
            IInternetConnectionChecker internetConnectionChecker,
            ITimeMachineFilter timeMachineFilter,
            IAuthentiCodeService authentiCodeService,
            ITempFileService tempFileService,
            IOptions options)
        {
            Require.NotNull(internetConnectionChecker, nameof(internetConnectionChecker));
            Require.NotNull(webApiSettings, nameof(webApiSettings));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(productCatalogParser,  nameof(productCatalogParser));
            Require.NotNull(metadataAccessor,  nameof(metadataAccessor));
            Require.NotNull(autoUpdateInstallationSession, nameof(autoUpdateInstallationSession));
            Require.NotNull(webApiCommunicationHandler, nameof(webApiCommunicationHandler));
            Require.NotNull(timeMachineFilter, nameof(timeMachineFilter));
            Require.NotNull(authentiCodeService, nameof(authentiCodeService));
            Require.NotNull(tempFileService, nameof(tempFileService));
            Require.NotNull(options, nameof(options));

            this.webApiSettings = webApiSettings;
            this.productCatalogParser = productCatalogParser;
            this.metadataAccessor = metadataAccessor;
            this.autoUpdateInstallationSession = autoUpdateInstallationSession;
            this.webApiCommunicationHandler = webApiCommunicationHandler;
            this.internetConnectionChecker = internetConnectionChecker;
            this.timeMachineFilter = timeMachineFilter;
            this.authentiCodeService = authentiCodeService;
            this.tempFileService = tempFileService;
            this.options = options;
            logger = loggerFactory(GetType());
        }

        public ProductCatalogVersion GetProductCatalogVersion()
        {
            string content = GetVersionContent();

            try
            {
                // Any exception from the accessor is wrapped with the endpoint in the message,
                // keeping the original as the inner exception.
                return metadataAccessor.TryGetProductCatalogVersion(content);
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Cannot parse product catalog version " +
                    $"from content taken from webapi '{webApiSettings.ProductCatalogEndpoint}'.", e);
            }
        }

        public ProductCatalogModel GetProductCatalogModel(ProductCatalogVersion metadata)
        {
            // The null check happens before any network request is made.
            if (metadata == null)
            {
                throw new ArgumentNullException("metadata", "Product catalog metadata must not be empty.");
            }

            // The HTTP response is disposed when this block ends, so parsing must finish inside it
            // because the temp-file copy reads from the response stream.
            using (var response = GetModelContentStream())
            {
                var catalog = ParseCatalogFromStream(response.GetResponseStream());

                // The filter runs after ConfigureAutoUpdate has already been called inside
                // ParseCatalogFromStream, so the auto-update installer is chosen from the
                // unfiltered catalog.
                timeMachineFilter.Filter(catalog);

                return catalog;
            }
        }

        private ProductCatalogModel ParseCatalogFromStream(Stream contentStream)
        {
            try
            {
                // The validated temp-file stream is disposed as soon as Parse returns, so the
                // parser has to consume all of it here.
                using (Stream jsonContent = GetValidatedJsonContent(contentStream))
                {
                    var catalog = productCatalogParser.Parse(jsonContent);

                    // ConfigureAutoUpdate throws when no matching entry exists, and the catch
                    // below reports that as a parse failure as well.
                    ConfigureAutoUpdate(catalog);
                    return catalog;
                }
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Cannot parse product catalog model " +
                    $"from content taken from webapi '{webApiSettings.ProductCatalogEndpoint}'.", e);
            }
        }

        private Stream GetValidatedJsonContent(Stream contentStream)
        {
            // The temp file receives the whole download so it can be read twice, once for the
            // signature check and once for parsing.
            Stream tempFile = tempFileService.GetTempFile((TempFileConfig)TempDir);
            try
            {
                contentStream.CopyTo(tempFile);
                tempFile.Position = 0;
            }
            catch
            {
                // The using around the throw disposes the temp file and then rethrows the copy
                // error with its stack trace intact.
                using(tempFile)
                {
                    throw;
                }
            }

            try
            {
                // Validation reads the stream, which is why the position is reset to zero again
                // before the stream is returned.
                authentiCodeService.ValidateJsonSignature(tempFile, "Signature");
            }
            catch (Exception e) when (AllowUnsignedCatalog())
            {
                logger.WarnFormat("Cannot validate catalog. {0}: {1}", e.GetType(), e.Message);
            }

            tempFile.Position = 0;
            return tempFile;
        }

        private bool AllowUnsignedCatalog()
        {
            // An environment setting that allows unsigned catalogs wins before the stage option is
            // consulted.
            if (new CodeSigningConfig().AddEnvironment().AllowUnsigned)
                return true;

            // Only the text before the first underscore is parsed, ignoring case: "uat_2" gives
            // "uat", which maps to UAT and allows unsigned catalogs; a null option gives null,
            // TryParse fails and the result is false.
            bool isParsed = Enum.TryParse(options.CatalogStage?.Split('_').FirstOrDefault(), true, out CatalogStage stage);

            return isParsed && (stage == CatalogStage.UAT || stage == CatalogStage.RC);
        }

        private void ConfigureAutoUpdate(ProductCatalogModel productCatalogModel)
        {
            // Picks the highest-versioned entry that matches the name, is on the default branch
            // and is in RTM stage; First throws InvalidOperationException when no entry qualifies.
            var observability = productCatalogModel.Catalog
                .Where(x => x.IsEqual("Observability") && x.IsDefaultBranch && x.Stage == ProductStage.Rtm)
                .OrderByDescending(x => x.Version).First();

            // Takes the entry's first installer whatever its name or type, and throws if the entry
            // has none.
            var installerModel = observability.Installers.First();

            var installerMetadata = new InstallerMetadata
            {
                Checksum = installerModel.Checksum,
                Uri = installerModel.Repository,
                Version = observability.Version,
            };

            autoUpdateInstallationSession.ConfigureAutoupdate(installerMetadata);
        }

        public bool CheckInternetConnection()
        {
            return internetConnectionChecker.CheckConnection();
        }

        private System.Net.HttpWebResponse GetCatalogVersionResponseFromServer(string endpoint)
        {
            return webApiCommunicationHandler.GetResponseFromServer(endpoint);
        }

        private string GetVersionContent()
        {
            // The version text comes from the same endpoint and request path as the model
            // download.
            System.Net.HttpWebResponse response = GetModelContentStream();
            return ReadVersionResponseContent(response);
        }

        private System.Net.HttpWebResponse GetModelContentStream()
        {
            string endpoint = webApiSettings.ProductCatalogEndpoint;

            logger.InfoFormat("Downloading product catalog model from {0}", endpoint);

            return GetCatalogVersionResponseFromServer(endpoint);
        }

        private string ReadVersionResponseContent(System.Net.HttpWebResponse response)
        {
            try
            {
                // Reading errors are logged with the full exception and rethrown unchanged.
                return webApiCommunicationHandler.ReadResponseTextContent(response);
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Error while reading product catalog version. Ex={0}", e);
                throw;
            }
        }

        private Stream DecompressStream(Stream stream)
        {
            if (stream == null)
            {
                logger.Error("Cannot read product catalog model from webapi, response stream is null");
                throw new InvalidOperationException("Cannot read product catalog model from webapi, response stream is null");
            }

            try
            {
                return new GZipStream(stream, CompressionMode.Decompress);
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Error while reading gzip product catalog model. Ex={0}", e);
                throw;
            }
        }
    }
}
