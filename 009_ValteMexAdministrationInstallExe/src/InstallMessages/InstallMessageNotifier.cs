/*
 * Turns installer events into InstallExecutorMessage objects and pushes them to one observer,
 * tagging each with the executor type fixed at construction. Event messages go through
 * CreateInstallMessage, which writes a JSON copy to the log before the observer's OnNext is
 * called. The log level comes from the event type. Progress messages are built directly and passed
 * to OnNext without that log entry. The item-based helpers translate their text and send progress
 * and event messages in a fixed order, for example a 100 percent progress update before the
 * Success event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.InstallMessages;

namespace ValteMex.Administration.InstallExecutor.InstallMessages
{
    /// <summary>
    /// Install Message Notifier
    /// </summary>
    public class InstallMessageNotifier : IInstallMessageNotifier
    {
        #region Constants

        /// <summary>
        /// Format strings passed to the translator with the product name as {0} and, in the long
        /// form, the display version as {1}.
        /// </summary>
        protected const string InstallationMessageLong = "Installing {0}, {1}";
        protected const string InstallationMessageShort = "Installing {0}";

        #endregion

        #region Private fields

        private readonly ILogger log;
        private readonly InstallExecutorType executorType;
        /// <summary>
        /// Receives every message this notifier produces; it is set once and shared by all send
        /// methods.
        /// </summary>
        private readonly IObserver<InstallExecutorMessage> observer;
        private readonly ITranslator translator;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="loggerFactory">ILogger instance factory for current class.</param>
        /// <param name="executorType">Executor type</param>
        /// <param name="observer">Install observer</param>
        /// <param name="translator">Translator</param>
        public InstallMessageNotifier(Func<Type, ILogger> loggerFactory, InstallExecutorType executorType, IObserver<InstallExecutorMessage> observer, ITranslator translator)
        {
            Contract.Utils.Require.NotNull(loggerFactory, nameof(loggerFactory));
            Contract.Utils.Require.NotNull(executorType, nameof(executorType));
            Contract.Utils.Require.NotNull(observer, nameof(observer));
            this.executorType = executorType;
            this.observer = observer;
            this.translator = translator;
            log = loggerFactory.Invoke(GetType());
        }

        #endregion

        #region Public implementation

        /// <inheritdoc />
        public void SendInstallMessage(
            InstallExecutorEventType messageType,
            string message,
            Dictionary<string, object> arguments = null)
        {
            // The message is logged inside CreateInstallMessage before OnNext runs, so the log
            // entry always comes before observers react.
            var installMessage = CreateInstallMessage(messageType, message, arguments);
            observer.OnNext(installMessage);
        }

        /// <inheritdoc />
        public void SendProgressMessage(int progressPercent, string message, string downloadSpeed = null)
        {
            // Built here instead of through CreateInstallMessage, so progress updates reach the
            // observer without a log entry; "speed" is stored as null when no download speed is
            // given.
            var evnt = new InstallExecutorMessage
            {
                EventType = InstallExecutorEventType.Progress,
                ExecutorType = executorType,
                Message = message,
                Arguments = new Dictionary<string, object>
                {
                    { "progress", progressPercent },
                    { "speed", downloadSpeed },
                }
            };
            observer.OnNext(evnt);
        }

        /// <inheritdoc />
        public void SendInstallationSuccessMessage(InstallChainItem item)
        {
            // Progress is forced to 100 first, so observers see a complete bar before the
            // translated Success event arrives.
            SendProgressMessage(100, item);
            SendInstallMessage(InstallExecutorEventType.Success, translator.Translate("Installation finished"));
        }

        /// <inheritdoc />
        public void SendInstallationStartMessage(InstallChainItem item)
        {
            SendProgressMessage(0, item);
        }

        /// <inheritdoc />
        public void SendProgressMessage(int progressPercent, InstallChainItem item)
        {
            // A null, empty or whitespace display version picks the short form; for example,
            // product "Agent" with version "2.1" gives the long template filled with both values,
            // and with no version only "Agent" is used.
            var message = string.IsNullOrWhiteSpace(item.ProductDisplayVersion)
                ? translator.Translate(InstallationMessageShort, item.ProductName)
                : translator.Translate(InstallationMessageLong, item.ProductName, item.ProductDisplayVersion);

            SendProgressMessage(progressPercent, message);
        }

        /// <inheritdoc />
        public void SendInstallationFailedMessage(InstallChainItem item, Exception ex = null)
        {
            // The failure text names the installer's local path; the exception, which may be null,
            // is only written to the log and is not put into the observer message.
            SendInstallMessage(InstallExecutorEventType.Error, translator.Translate("Exception while installing") + " " + item.InstallerRepository.LocalPath);
            log.Error($"Exception while installing {item.InstallerRepository.LocalPath}", ex);
        }

        /// <inheritdoc />
        public void SendExectutionFailedMessage(string localFilePath, int ExitCode)
        {
            // Path.GetFileName keeps only the last path segment, so "C:\pkg\setup.exe" is reported
            // as "setup.exe" together with the exit code.
            var message = translator.Translate("Failed to execute installer: {0}, Exit Code: {1}", Path.GetFileName(localFilePath), ExitCode);
            SendInstallMessage(InstallExecutorEventType.Error, message);
        }

        /// <inheritdoc />
        public void SendAbortMessageAndFinish(InstallChainItem item)
        {
            // Abort is sent before the final 100 percent update; unlike the other events, this
            // text does not go through the translator.
            SendInstallMessage(InstallExecutorEventType.Abort, "execution aborted");
            SendProgressMessage(100, item);
        }

        /// <inheritdoc />
        public void SendRebootRequiredMessage()
        {
            SendInstallMessage(InstallExecutorEventType.RebootRequired, "Reboot required");
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The only place event messages are built, so every message sent through
        /// SendInstallMessage is logged exactly once here.
        /// </summary>
        private InstallExecutorMessage CreateInstallMessage(InstallExecutorEventType eventType, string message, Dictionary<string, object> arguments = null)
        {
            var installMessage = new InstallExecutorMessage()
            {
                EventType = eventType,
                ExecutorType = executorType,
                Message = message,
                Arguments = arguments
            };

            SaveMessageInLogs(installMessage);

            return installMessage;
        }

        private void SaveMessageInLogs(InstallExecutorMessage installMessage)
        {
            // The whole message is serialized, including the Arguments dictionary, and prefixed
            // with "Install Message|".
            var serializedMassage = JsonConvert.SerializeObject(installMessage);
            var stringToSave = $"Install Message|{serializedMassage}";
            var etype = installMessage.EventType;
            // Fatal kinds log as Fatal, error-like kinds as Error, warning and reboot kinds as
            // Warn, and Info as Info. Progress logs as Trace, and every other event type, such as
            // Success or Abort, falls to Debug.
            switch (etype)
            {
                case InstallExecutorEventType.Fatal:
                case InstallExecutorEventType.FatalExit:
                    log.Fatal(stringToSave);
                    break;
                case InstallExecutorEventType.Error:
                case InstallExecutorEventType.OutOfDiskSpace:
                case InstallExecutorEventType.FilesInUse:
                    log.Error(stringToSave);
                    break;
                case InstallExecutorEventType.Warning:
                case InstallExecutorEventType.RebootRequired:
                    log.Warn(stringToSave);
                    break;
                case InstallExecutorEventType.Info:
                    log.Info(stringToSave);
                    break;
                case InstallExecutorEventType.Progress:
                    log.Trace(stringToSave);
                    break;
                default:
                    log.Debug(stringToSave);
                    break;
            }
        }

        #endregion
    }
}
