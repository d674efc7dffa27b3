/*
 * Drives the download-and-install phase of a centralized upgrade. It asks the download control
 * service to start on the main poller and waits until the main poller is up to date or has stopped
 * in Configuration. It then waits in turn for the Download, Installation and Configuration stages
 * to finish, logging after each one. The waits run strictly in this order, and an exception from
 * any of them ends the run.
 */
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.WCF;
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.System;
using ValteMex.Administration.Installer.Silent.CentralizedUpgrade.Exceptions;
using ValteMex.Administration.Common.WCF;
using SystemInterface;

namespace ValteMex.Administration.Installer.Silent.CentralizedUpgrade
{
    // The session type of the admin service contract, not the installer's own InstallationSession.
    using InstallationSession = ValteMex.Administration.Contract.AdminService.Session.InstallationSession;

    public class StartUpgrade : CentralizedUpgradeOperation
    {
        public StartUpgrade(ISwAdminProxyFactoryWrapper swAdminProxyFactoryWrapper, ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactoryWrapper, IAwaiter awaiter, IConsole console) : base(swAdminProxyFactoryWrapper, swAdminInternalProxyFactoryWrapper, awaiter, console) { }

        public override void Run()
        {
            LogMessage("Running Download and Install action.");
            ExecuteServiceCall((IDownloadControlService service) => service.StartDownloadOnMain());
            // Blocks until IsMainPollerUpgraded returns true; a failed main poller raises
            // FailedToUpgradeMainPollerException from inside the predicate.
            AwaitState(IsMainPollerUpgraded);
            LogMessage("Main Poller is up to date.");
            
            // Only the download wait is wrapped, to add a log line; the bare throw keeps the
            // original exception and its stack trace.
            try
            {
                AwaitState(session => StageFinished(session, OrionServerStage.Download));
            }
            catch
            {
                LogMessage("Could not start download on any servers.");
                throw;
            }
            LogMessage("Download completed.");

            AwaitState(session => StageFinished(session, OrionServerStage.Installation));
            LogMessage("Installation completed.");

            AwaitState(session => StageFinished(session, OrionServerStage.Configuration));
            LogMessage("Configuration completed.");
        }
        
        /// <summary>
        /// True when the main poller needed no upgrade, or has stopped in Configuration without
        /// Failed progress; Failed progress throws. Example: Configuration, stopped, Finished
        /// returns true, while Configuration, stopped, Failed throws.
        /// </summary>
        private bool IsMainPollerUpgraded(InstallationSession session)
        {
            var mainServer = session.GetMainPollerServer();
            if (mainServer.PreInstallState == OrionServerPreInstallState.UpToDate)
            {
                return true;
            }

            if (mainServer.Stage == OrionServerStage.Configuration && ServerStopped(mainServer))
            {
                if (mainServer.StageProgress == OrionServerStageProgress.Failed || mainServer.StageProgress == OrionServerStageProgress.Failed)
                {
                    throw new FailedToUpgradeMainPollerException();
                }

                return true;
            }
            // Any other state, such as a main poller still in Download, keeps the wait going.
            return false;
        }
    }
}
