/*
 * Ends the installer run: Finish logs, sends a "Finished" event through the OIP handler and then
 * closes, and Reboot sends its own "Reboot" event before taking the same finish path. Close sets
 * CanClose before it invokes the injected close action, so code triggered by that action already
 * sees closing as allowed. InitiateFinishAfterCwIsVisible runs Finish on a background task once
 * the config wizard runner reports that the wizard has started.
 */
namespace ValteMex.Administration.Installer.Services
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using ValteMex.Administration.Common.OIP;
    using ValteMex.Administration.Contract.Logger;
    using ValteMex.Administration.Contract.Utils;
    using ValteMex.Administration.InstallExecutor.Executors.ConfigWizard;

    public class CloseHandler : ICloseHandler
    {
        public const string FinishMessage = "Installer finished";
        public const string RebootMessage = "Installer will reboot the computer";

        private readonly IOipHandler oipHandler;
        private readonly Action closeAction;
        private readonly ILogger logger;
        private readonly IConfigWizardRunner configWizardRunner;

        public CloseHandler(IOipHandler oipHandler, IConfigWizardRunner configWizardRunner, Func<Type, ILogger> loggerFactory, Action closeAction)
        {
            Require.NotNull(oipHandler, nameof(oipHandler));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(closeAction, nameof(closeAction));
            Require.NotNull(configWizardRunner, nameof(configWizardRunner));

            this.configWizardRunner = configWizardRunner;
            this.oipHandler = oipHandler;
            this.closeAction = closeAction;
            this.logger = loggerFactory(this.GetType());
        }

        /// <summary>
        /// Starts false and only Close sets it; nothing here resets it.
        /// </summary>
        public bool CanClose { get; set; }

        public void Finish()
        {
            this.logger.Info(FinishMessage);
            this.oipHandler.SendEvent("Finished", OipStrings.UserFinished, true, false);
            this.Close();
        }

        public void InitiateFinishAfterCwIsVisible()
        {
            // LongRunning asks for a dedicated thread, because the loop below can block for as
            // long as the wizard takes, polling once a second.
            Task.Factory.StartNew(() =>
                {
                    this.logger.Info("Finish after CW was initiated. Waiting for CW to appear");
                    // The loop has no timeout, so Finish runs only after IsCwInitiated returns
                    // true.
                    while (!this.configWizardRunner.IsCwInitiated())
                    {
                        Thread.Sleep(1000);
                    }

                    this.logger.Info("CW window has appeared. Finishing the installer");
                    // Finish, and with it the close action, runs on this background thread and not
                    // on the caller's thread.
                    this.Finish();
                },
                TaskCreationOptions.LongRunning);
        }

        public void Close()
        {
            // Set before closeAction runs so that anything reacting to the close already reads
            // CanClose as true.
            this.CanClose = true;
            this.closeAction();
        }

        public void Reboot()
        {
            this.logger.Info(RebootMessage);
            this.oipHandler.SendEvent("Reboot", OipStrings.Reboot, true, false);
            // Reboot reuses Finish, so two events go out in order: "Reboot" first, then
            // "Finished".
            this.Finish();
        }
    }
}
