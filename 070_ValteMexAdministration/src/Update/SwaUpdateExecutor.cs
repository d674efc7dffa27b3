/*
 * Performs one SWA update by downloading the installer and passing its local path to the updater
 * process executor. Download throws DownloadFailedException when the download does not succeed, so
 * the updater is started only with a downloaded package, and that exception reaches the caller.
 */
using System;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Update;

namespace ValteMex.Administration.Update
{
    public interface ISwaUpdateExecutor
    {
        void Update();
    }

    public class SwaUpdateExecutor : ISwaUpdateExecutor
    {
        private readonly ISwaInstallerDownloader installerDownloader;
        private readonly IUpdaterProcessExecutor updaterProcessExecutor;
        private readonly ILogger logger;


        public SwaUpdateExecutor(
            ISwaInstallerDownloader installerDownloader,
            IUpdaterProcessExecutor updaterProcessExecutor,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(installerDownloader, nameof(installerDownloader));
            Require.NotNull(updaterProcessExecutor, nameof(updaterProcessExecutor));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.installerDownloader = installerDownloader;
            this.updaterProcessExecutor = updaterProcessExecutor;
            this.logger = loggerFactory(GetType());
        }

        public void Update()
        {
            logger.Info("Starting SWA update");

            string installationPackageLocation = installerDownloader.Download();

            // Receives the path returned by Download, which is the first installer location of a
            // succeeded download.
            updaterProcessExecutor.Start(installationPackageLocation);
        }
    }
}
