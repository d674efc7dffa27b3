/*
 * Uninstalls the MSI products of one InstallChainItem through Windows Installer. It skips the work
 * when the upgrade code is empty or the install condition reports nothing installed. Otherwise it
 * uninstalls the item's own product code first, then every other product code found under the same
 * upgrade code. For those extra codes it temporarily overwrites Item's product code and version
 * and restores them afterwards. Each uninstall attempt waits for other installations, enables MSI
 * logging, sets a silent UI and runs with reboot suppressed, with up to two tries. An
 * unknown-product error counts as done. A final failure is sent to the log, OIP and the observer,
 * and the session's reboot flag is raised when this uninstall is the first to need a reboot.
 */
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Microsoft.Deployment.WindowsInstaller;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Administration.Utils.System;
using Settings = ValteMex.Administration.InstallExecutor.Settings;

namespace ValteMex.Administration.InstallExecutor.Executors.Uninstall
{
    internal class MsiUninstallExecutor : ExecutorBase
    {
        /// <summary>
        /// Windows Installer's error code for a product code that is not installed. It is used to
        /// treat an already removed product as successfully uninstalled.
        /// </summary>
        private const int ErrorUnknownProductCode = 1605;
        private const string UnknownProductMessage = "This action is only valid for products that are currently installed";

        private readonly ILogger log;
        private readonly IScheduler rxScheduler;
        private readonly ILogFilePathProvider logFilePathProvider;
        private readonly IOptions options;
        private readonly IInstallationSession installationSession;
        private readonly IWindowsInstaller windowsInstaller;
        private readonly IOipHandler oipHandler;
        private readonly IMsiInstallCondition msiInstallCondition;
        private readonly IAwaiter awaiter;

        public MsiUninstallExecutor(
            InstallChainItem item,
            ITranslator translator,
            Func<Type, ILogger> loggerFactory,
            IScheduler rxScheduler,
            ILogFilePathProvider logFilePathProvider,
            IOptions options,
            IInstallationSession installationSession,
            IWindowsInstaller windowsInstaller,
            IOipHandler oipHandler,
            IMsiInstallCondition msiInstallCondition,
            IAwaiter awaiter)
            : base(translator, item)
        {
            Require.NotNull(item, nameof(item));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(rxScheduler, nameof(rxScheduler));
            Require.NotNull(logFilePathProvider, nameof(logFilePathProvider));
            Require.NotNull(options, nameof(options));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(windowsInstaller, nameof(windowsInstaller));
            Require.NotNull(oipHandler, nameof(oipHandler));
            Require.NotNull(msiInstallCondition, nameof(msiInstallCondition));
            Require.NotNull(awaiter, nameof(awaiter));

            this.rxScheduler = rxScheduler;
            this.logFilePathProvider = logFilePathProvider;
            this.options = options;
            this.installationSession = installationSession;
            this.windowsInstaller = windowsInstaller;
            this.oipHandler = oipHandler;
            this.msiInstallCondition = msiInstallCondition;
            this.awaiter = awaiter;
            log = loggerFactory(GetType());
            // This writes a static setting shared by every user of Settings, so the most recently
            // constructed executor's option is the one in effect.
            Settings.UseVerboseMsiLogging = options.LogMsiVerbose;
        }


        public override IConnectableObservable<InstallExecutorMessage> Execute()
        {
            return Observable
                .Create<InstallExecutorMessage>(observer =>
                {
                    ExecuteUninstallation(observer);
                    observer.OnCompleted();
                    return System.Reactive.Disposables.Disposable.Create(() => { log.Debug("MSI uninstall executor has unsubscribed"); });
                })
                .SubscribeOn(rxScheduler)
                .Publish();
        }

        public override void Abort()
        {
        }

        private void ExecuteUninstallation(IObserver<InstallExecutorMessage> observer)
        {
            // Without an upgrade code there is nothing to look up installed products by, so this
            // item is skipped without an error.
            if (string.IsNullOrEmpty(Item.InstallerUpgradeCode))
            {
                log.Warn($"{Item.ProductId}:{Item.ProductVersion} upgradeCode is empty. Skip uninstallation");
                return;
            }

            if (!msiInstallCondition.CanBeUnInstalled(Item.InstallerUpgradeCode, out var productCodes))
            {
                log.Warn($"{Item.ProductId}:{Item.ProductVersion} upgradeCode={Item.InstallerUpgradeCode} - is not installed. Skip uninstallation");
                return;
            }

            // The item's own product code is uninstalled first, with at most two attempts.
            UninstallWithRetryOnFault(observer, 2);

            // Codes are formatted with "D", meaning hyphenated digits without braces, and compared
            // case-insensitively with the item's own code, so the main product is not uninstalled
            // a second time.
            var additionalProductCodes = productCodes.Select(p => p.ToString("D")).Where(c => !c.EqualsIgnoreCase(Item.InstallerProductCode)).ToList();

            if (!additionalProductCodes.Any())
            {
                return;
            }

            log.Debug($"Found {additionalProductCodes.Count} more related product(s) for upgrade code: {{{Item.InstallerUpgradeCode}}}");
            log.Debug("Trying to uninstall all discovered products");
            var originalProductCode = Item.InstallerProductCode;
            var originalVersion = Item.ProductVersion;

            // Item is changed in place because UninstallProduct, the retry warnings and SendError
            // all read their product code and version from Item. Related products therefore appear
            // in messages with version 0.0.
            foreach (var productCode in additionalProductCodes)
            {
                Item.InstallerProductCode = productCode;
                Item.ProductVersion = new Version(0, 0);
                UninstallWithRetryOnFault(observer, 2);
            }

            // The original values are restored so that the final log line and any later reader of
            // Item see the chain item unchanged.
            Item.InstallerProductCode = originalProductCode;
            Item.ProductVersion = originalVersion;
            log.Debug($"Uninstallation of all products, related to {Item.ProductId}:{Item.ProductVersion}, finished.");
        }

        private void ExecuteUninstallationInternal(IObserver<InstallExecutorMessage> observer)
        {
            // This waits while another Windows Installer installation is running, using a
            // 30-second interval and 2 retries, before the uninstall attempt starts.
            awaiter.AwaitIfTrueAndRetry(EnvironmentUtils.IsAnotherInstallationRunning, TimeSpan.FromSeconds(30), 2);

            try
            {
                SetupLogFile();

                windowsInstaller.SetInternalUI(InstallUIOptions.Silent);

                // The code is wrapped in braces because Windows Installer APIs expect product
                // codes in braced GUID form.
                UninstallProduct($"{{{Item.InstallerProductCode}}}");
            }
            catch (Exception e)
            {
                // The exception is logged as a warning before it is classified. An unknown product
                // ends this attempt quietly, while anything else is rethrown so the retry logic
                // can try again or report the failure.
                log.Warn(GetErrorMessage(e));

                if (IsUnknownProductError(e))
                {
                    return;
                }

                throw;
            }
        }

        /// <summary>
        /// The uninstall runs through ActionHelper.RetryOnFault with maxTries. The first callback
        /// logs each failed attempt as a retry warning, and the second sends the error to the log,
        /// OIP and the observer through SendError.
        /// </summary>
        private void UninstallWithRetryOnFault(IObserver<InstallExecutorMessage> observer, int maxTries)
        {
            ActionHelper.RetryOnFault(() => { ExecuteUninstallationInternal(observer); }, maxTries,
                ex => { log.Warn($"Failed to uninstall {Item.ProductId}:{Item.ProductVersion} with product code: {{{Item.InstallerProductCode}}}. Retrying...", ex); },
                ex => { SendError(GetErrorMessage(ex), ex, observer); });
        }

        private void UninstallProduct(string productCode)
        {
            var message = $"Uninstalling {Item.ProductId}:{Item.ProductVersion} productCode={Item.InstallerProductCode} installerName={Item.InstallerName}";
            oipHandler.SendEvent(OipStrings.UninstallationHeader, "Msi uninstaller called. " + message + ".", true);
            log.Info(message);

            // Check the uninstallation until this point for any reboot requirement. 
            // If the reboot is requested after this action, set some variable
            // which will tell the InstallEngine to reboot the system after 
            // the uninstallation is complete
            var rebootRequiredInitially = IsRebootRequired();

            // This will call the MSI uninstall and suppress any reboot 
            // which might be requested by the uninstall MSI
            windowsInstaller.UninstallProduct(productCode, "DONTLAUNCHCONFIGWIZARD=1 REBOOT=ReallySuppress");

            // The flag is compared before and after the call. If a reboot was already required
            // earlier in the chain, this uninstall leaves the session flag as it is.
            var rebootRequiredPostUninstall = IsRebootRequired();

            // Only a change from not required to required sets the session flag. For example,
            // false before and true after sets it, while true before and true after does not.
            if (!rebootRequiredInitially && rebootRequiredPostUninstall)
            {
                log.Info("This is the first uninstallation in chain that will require a reboot.");
                installationSession.RebootRequired = true;
            }
        }

        /// <summary>
        /// Any one of the three installer flags counts as a reboot requirement.
        /// </summary>
        private bool IsRebootRequired()
        {
            return windowsInstaller.RebootRequiredMessageAppeared ||
                   windowsInstaller.RebootRequired ||
                   windowsInstaller.RebootInitiated;
        }

        /// <summary>
        /// OIP receives the full exception text, while the observer gets only the product name and
        /// the exception message, for display.
        /// </summary>
        private void SendError(string message, Exception ex, IObserver<InstallExecutorMessage> observer)
        {
            log.Error(message, ex);
            oipHandler.SendEvent(OipStrings.UninstallationHeader, message + ". " + ex);
            observer.OnNext(new InstallExecutorMessage {EventType = InstallExecutorEventType.Error, Message = Item.ProductName + " - " + ex.Message});
        }

        private void SetupLogFile()
        {
            var logPath = logFilePathProvider.GetPath(log, Item.InstallerRepository.LocalPath);
            // The log location comes from the provider, based on the installer repository's local
            // path, and the verbose option is passed through as the last argument.
            windowsInstaller.EnableLog(Settings.LogModes, logPath, true, !options.LogMsiVerbose);
        }

        private bool IsUnknownProductError(Exception ex)
        {
            // 1605 is the standard code for a product that is not installed.
            if (ex is InstallerException ie && ie.ErrorCode == ErrorUnknownProductCode)
            {
                return true;
            }

            // Tweaks to deal with C# Msi Wrapper, which is wired to return ArgumentException instead of InstallerException
            if (ex is ArgumentException argEx && argEx.Message.IndexOf(UnknownProductMessage, StringComparison.OrdinalIgnoreCase) != -1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only an InstallerException yields its error record and code. Every other exception maps
        /// to the same generic text.
        /// </summary>
        private string GetErrorMessage(Exception ex)
        {
            if (ex is InstallerException installerException)
            {
                return $"Installer Exception. Error Record: {installerException.GetErrorRecord()} - Error Code: {installerException.ErrorCode}";
            }

            return "Unknown Uninstallation Exception.";
        }
    }
}
