/*
 * Reports the main poller's installation state to the installer. Each method fetches the main
 * poller again from installationSessionServerProvider and returns false when there is none.
 * Otherwise it compares the poller's PreInstallState, Stage or StageProgress against fixed values,
 * so two calls in a row may see different states.
 */
using System;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Installer.Utils
{
    public class MainPollerSessionStateProvider: IMainPollerSessionStateProvider
    {
        private readonly IInstallationSessionServerProvider installationSessionServerProvider;
        private readonly ILogger logger;

        public MainPollerSessionStateProvider(
            IInstallationSessionServerProvider installationSessionServerProvider,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(installationSessionServerProvider, "installationSessionServerProvider");
            Require.NotNull(loggerFactory, "loggerFactory");

            this.installationSessionServerProvider = installationSessionServerProvider;
            logger = loggerFactory(GetType());
        }

        /// <summary>
        /// Determines whenever main poller is scalability engine and ready for installation.<br/>
        /// When database is common for Scalability Engine and main poller then method always return false.
        /// </summary>
        /// <returns><c>True</c> when main poller is scalability engine and ready for installation; otherwise <c>false</c></returns>
        public bool IsMainPollerUpdatable()
        {
            // The result depends only on PreInstallState; Stage and StageProgress appear only in
            // the debug log.
            var mainPoller = installationSessionServerProvider.GetMainPoller();
            if (mainPoller == null)
            {
                return false;
            }

            logger.Debug($"Main poller PreInstallState {mainPoller.PreInstallState}, stage {mainPoller.Stage}, stageProgress {mainPoller.StageProgress} ");
            return mainPoller.PreInstallState == OrionServerPreInstallState.Updatable;
        }

        public bool IsConnectionCheckRunningOrPendingOnMain()
        {
            var mainPoller = installationSessionServerProvider.GetMainPoller();
            if (mainPoller == null)
            {
                return false;
            }

            logger.Debug($"Main poller PreInstallState {mainPoller.PreInstallState}, stage {mainPoller.Stage}, stageProgress {mainPoller.StageProgress} ");
            // True only in the PreflightCheck stage while the check has not started or is running;
            // Finished progress or any other stage gives false.
            return mainPoller.Stage == OrionServerStage.PreflightCheck &&
                   (mainPoller.StageProgress == OrionServerStageProgress.Running ||
                    mainPoller.StageProgress == OrionServerStageProgress.NotStarted);
        }

        public bool IsMainInCuAndInstalling()
        {
            // As in the other methods, a missing main poller counts as not installing.
            var mainPoller = installationSessionServerProvider.GetMainPoller();
            if (mainPoller == null)
            {
                return false;
            }

            return mainPoller.Stage == OrionServerStage.Installation 
                || (mainPoller.Stage == OrionServerStage.Installation && mainPoller.StageProgress != OrionServerStageProgress.Finished);
        }

        public bool IsMainInCuAndFinished()
        {
            var mainPoller = installationSessionServerProvider.GetMainPoller();
            if (mainPoller == null)
            {
                return false;
            }

            // Requires both the Installation stage and Finished progress, so a main poller still
            // running in that stage gives false.
            return mainPoller.Stage == OrionServerStage.Installation 
                   && mainPoller.StageProgress == OrionServerStageProgress.Finished;
        }
    }
}
