/*
 * Runs one update in a fixed order: check that the installer file exists, stop the SWA service,
 * install the MSI with retries, then start the service again. A missing file throws before the
 * service is touched. A failed stop is only logged, so installation still goes ahead. If all
 * install attempts fail, an error is logged and the process exits with code 1, so the restart is
 * never reached. A failure to start propagates to the caller.
 */
using System;
using System.IO;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Logger;
using ValteMex.Administration.WindowsServices;
using SystemInterface.IO;
using SystemWrapper.IO;
using Require = ValteMex.Administration.Contract.Utils.Require;

namespace ValteMex.Administration.Updater
{
    public class UpdateExecutor
    {
        private readonly ISwaMsiInstaller swaMsiInstaller;
        private readonly IWindowsServiceController serviceController;
        private readonly IFileInfoFactory fileInfoFactory;
        private readonly Contract.Logger.ILogger logger;

        public UpdateExecutor(ISwaMsiInstaller swaMsiInstaller, IWindowsServiceController serviceController, Contract.Logger.ILoggerFactory loggerFactory, IFileInfoFactory fileInfoFactory)
        {
            Require.NotNull(swaMsiInstaller, "swaMsiInstaller");
            Require.NotNull(fileInfoFactory, "fileInfoFactory");
            Require.NotNull(serviceController, "serviceController");
            Require.NotNull(loggerFactory, "loggerFactory");

            this.swaMsiInstaller = swaMsiInstaller;
            this.serviceController = serviceController;
            this.fileInfoFactory = fileInfoFactory;
            logger = loggerFactory.Create(this);
        }

        public void Update(string swaMsiPath)
        {
            EnsureInstallerFileExist(swaMsiPath);
            EnsureSwaServiceIsStopped();
            InstallSwa(swaMsiPath);
            EnsureSwaServiceIsStarted();
        }

        private void EnsureSwaServiceIsStarted()
        {
            // Waits up to 60 seconds; exceptions are not caught here and reach Program's handler.
            serviceController.Start(ServiceNames.SWAServiceName, TimeSpan.FromSeconds(60));
        }

        private void InstallSwa(string swaMsiPath)
        {
            try
            {
                // Passes 3 as the count to RetryOnFault and logs a warning for each fault; the
                // last argument is passed as null.
                ActionHelper.RetryOnFault(
                    () =>
                        {
                            swaMsiInstaller.Install(swaMsiPath);
                        },
                    3,
                    (exception) => { logger.Warn("Failed to install SWA service. Retrying...", exception); },
                    null
                        );
            }
            catch (Exception ex)
            {
                logger.Error("Failed to install SWA service", ex);
                // Ends the process here with code 1, so Update never returns and
                // EnsureSwaServiceIsStarted does not run.
                Environment.Exit(1);
            }
        }

        private void EnsureSwaServiceIsStopped()
        {
            try
            {
                // Gives the service up to 60 seconds; any exception is reduced to a warning so the
                // install is still attempted.
                serviceController.StopOrKill(ServiceNames.SWAServiceName, TimeSpan.FromSeconds(60));
            }
            catch (Exception ex)
            {
                logger.Warn("Error occurred during stopping SWA service ", ex);
            }
        }

        private void EnsureInstallerFileExist(string installerPath)
        {
            IFileInfo file = fileInfoFactory.Create(installerPath);
            if (!file.Exists)
            {
                // Program's catch logs this exception and exits with code 1, before the service is
                // stopped.
                throw new ApplicationException("Installer file " + installerPath + " doesn't exist.");
            }
        }
    }
}
