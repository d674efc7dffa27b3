/*
 * Downloads the latest published SWA installer and returns the local path where it was stored.
 * Download asks the version data provider for the latest SWA metadata and turns it into a single
 * download resource marked as an internet source, carrying the version string, checksum and URI.
 * That one resource goes to a request built by the download request factory, which is started and
 * then awaited synchronously before being disposed. Only a Succeeded status yields a path; any
 * other status raises DownloadFailedException, and exceptions from the metadata lookup propagate
 * unchanged.
 */
using System;
using System.Linq;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Common.Exceptions.Download;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.DataProviders.VersionData;
using ValteMex.Administration.ProductCatalog.Model.Metadata;

namespace ValteMex.Administration.Update
{
    public interface ISwaInstallerDownloader
    {
        string Download();
    }

    public class SwaInstallerDownloader : ISwaInstallerDownloader
    {
        private readonly IDownloadRequestFactory downloadRequestFactory;
        private readonly IVersionDataProvider versionDataProvider;
        private readonly ILogger logger;

        public SwaInstallerDownloader(
            IDownloadRequestFactory downloadRequestFactory,
            IVersionDataProvider versionDataProvider,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(downloadRequestFactory, nameof(downloadRequestFactory));
            Require.NotNull(versionDataProvider, nameof(versionDataProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.downloadRequestFactory = downloadRequestFactory;
            this.versionDataProvider = versionDataProvider;
            logger = loggerFactory(GetType());
        }

        public string Download()
        {
            DownloadResult downloadResult = DownloadInstallerResource();

            if (downloadResult.Status == ProgressStatus.Succeeded)
            {
                // Exactly one resource was requested, so the first installer location is taken as
                // the result; an empty location list would make First throw
                // InvalidOperationException instead of DownloadFailedException.
                return downloadResult.InstallerLocations.First();
            }

            throw new DownloadFailedException("Failed to download SWA installer");
        }

        private DownloadResult DownloadInstallerResource()
        {
            DownloadResource downloadResource = GetSwaInstallerResource();

            // The using block disposes the request once WaitForCompletion returns or when Start or
            // the wait throws, so the result is returned from inside the block.
            using (IDownloadRequest downloadRequest = downloadRequestFactory.BuildDownloadRequest(new[] { downloadResource }))
            {
                logger.Info($"Starting SWA installer download from: {downloadResource.Uri}");
                downloadRequest.Start();
                DownloadResult result = downloadRequest.WaitForCompletion();
                logger.Info($"SWA installer download finished. Status: {result.Status}");
                return result;
            }
        }

        private DownloadResource GetSwaInstallerResource()
        {
            InstallerMetadata installerMetadata = versionDataProvider.GetLatestSwa();

            // ProductId is fixed to SWA and the version is passed as its string form.
            return new DownloadResource
            {
                ProductId = "SWA",
                ProductVersion = installerMetadata.Version.ToString(),
                InstallerSource = InstallerSource.Internet,
                Checksum = installerMetadata.Checksum,
                Uri = installerMetadata.Uri
            };
        }
    }
}
