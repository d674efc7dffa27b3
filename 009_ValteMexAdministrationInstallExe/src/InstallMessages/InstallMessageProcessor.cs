/*
 * Handles Windows Installer messages during one chain item's installation and turns them into
 * notifier calls. Each message is first fed to the shared progress counter, and a progress update
 * is sent. Next a pending cancel request is honoured. Finally the message type selects which
 * events are sent and what result goes back to the installer. Files-in-use messages are unpacked
 * into a list of applications and answered with Cancel, and a reboot-required text raises
 * OnRebootRequiredMessageAppeared. An exception thrown while handling a message is reported as an
 * installation failure and does not propagate to the installer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Deployment.WindowsInstaller;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.Executors;
using ValteMex.Administration.InstallExecutor.InstallMessages;

namespace ValteMex.Administration.InstallExecutor.InstallMessages
{
    /// <summary>
    /// Installation event processor
    /// </summary>
    public class InstallMessageProcessor : IInstallMessageProcessor
    {
        #region Constants

        /// <summary>
        /// Compared case-insensitively with field 0 of a record to detect that the installer needs
        /// a reboot.
        /// </summary>
        private const string RebootRequiredInstallerMessage = "The setup must update files or services that cannot be updated while the system is running. If you choose to continue, a reboot will be required to complete the setup.";

        #endregion

        #region Private fields

        private readonly IInstallMessageNotifier messageNotifier;
        /// <summary>
        /// Updated by every incoming message before its Progress value is read for the percentage.
        /// </summary>
        private readonly InstallProgressCounter progressCounter;
        private readonly IOipHandler oipHandler;
        private readonly ITranslator translator;
        private readonly InstallChainItem item;
        private readonly ILogger log;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="messageNotifier">InstallMessageNotifier</param>
        /// <param name="progressCounter">Progress counter</param>
        /// <param name="loggerFactory">ILogger instance factory for current class.</param>
        /// <param name="oipHandler">OIP handler</param>
        /// <param name="translator">Translator</param>
        /// <param name="item">Install chain item</param>
        public InstallMessageProcessor(IInstallMessageNotifier messageNotifier, InstallProgressCounter progressCounter, Func<Type, ILogger> loggerFactory, IOipHandler oipHandler, ITranslator translator, InstallChainItem item)
        {
            Require.NotNull(messageNotifier, nameof(messageNotifier));
            Require.NotNull(progressCounter, nameof(progressCounter));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(oipHandler, nameof(oipHandler));
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(item, nameof(item));
            this.messageNotifier = messageNotifier;
            this.progressCounter = progressCounter;
            this.oipHandler = oipHandler;
            this.translator = translator;
            this.item = item;
            log = loggerFactory.Invoke(GetType());
        }

        #endregion

        #region Public properties

        /// <inheritdoc />
        public bool Cancel { get; set; }

        #endregion

        #region Public implementation

        /// <inheritdoc />
        [SuppressMessage("Microsoft.Style", "CA1822: MarkMemberAsStatic", Justification = "Callback method called by MSI installer")]
        [SuppressMessage("Microsoft.Style", "RCS1163: Unused parameter.", Justification = "Callback method called by MSI installer")]
        [SuppressMessage("Microsoft.Style", "IDE0060: Remove unused parameter", Justification = "Callback method called by MSI installer")]
        public MessageResult ProcessMessages(
            InstallMessage messageType,
            Record messageRecord,
            MessageButtons buttons,
            MessageIcon icon,
            MessageDefaultButton defaultButton)
        {
            // ReSharper disable once InconsistentNaming
#pragma warning disable SA1314 // Variable names should start with lower case letter and use camel case.
            MessageResult msiResult = MessageResult.None;
#pragma warning restore SA1314 // Variable names should start with lower case letter and use camel case.

            // Errors from the counter, the notifier or record access are caught below; the method
            // then returns msiResult, which stays None unless a case assigned it before the throw.
            try
            {
                // The counter is updated before Progress is read, so the percentage sent below
                // already includes this message.
                progressCounter.ProcessMessage(messageType, messageRecord);

                // Progress is scaled by 100 and rounded half away from zero; for example, 0.125
                // gives 12.5, which becomes 13.
                var progressPercent = (int)Math.Round(100 * progressCounter.Progress, MidpointRounding.AwayFromZero);
                messageNotifier.SendProgressMessage(progressPercent, item);

                // Checked on every message after the progress update; resetting the flag makes the
                // request one-shot, so only this message is answered with Cancel.
                if (Cancel)
                {
                    messageNotifier.SendInstallMessage(InstallExecutorEventType.Abort, translator.Translate("Canceling MSI installation"));
                    log.Info("MSI Installer canceling...");
                    oipHandler.SendEvent(OipStrings.InstallationHeader, OipStrings.MsiInstallCanceled, false, false);
                    Cancel = false;
                    return MessageResult.Cancel;
                }

                // Message types with no case keep the None result.
                switch (messageType)
                {
                    default:
                        break;

                    // Sends a failure event for the item, then the raw record text as a separate
                    // Error event, and answers OK.
                    case InstallMessage.Error:
                        messageNotifier.SendInstallationFailedMessage(item);
                        log.Error($"MsiMessage: {messageRecord}");
                        messageNotifier.SendInstallMessage(InstallExecutorEventType.Error, messageRecord.ToString());
                        msiResult = MessageResult.OK;
                        break;

                    case InstallMessage.Warning:
                        // Warnings messages are ignored, but reported as it is
                        log.Warn($"MsiMessage: {messageRecord}");
                        messageNotifier.SendInstallMessage(InstallExecutorEventType.Warning, messageRecord.ToString());
                        msiResult = MessageResult.OK;
                        break;

                    case InstallMessage.Info:
                        msiResult = MessageResult.OK;
                        break;

                    // Fatal exit produces three events in order: the item failure, the record text
                    // as Fatal, then a translated Error.
                    case InstallMessage.FatalExit:
                        messageNotifier.SendInstallationFailedMessage(item);
                        log.Error($"MsiMessage: {messageRecord}");
                        messageNotifier.SendInstallMessage(InstallExecutorEventType.Fatal, messageRecord.ToString());
                        messageNotifier.SendInstallMessage(InstallExecutorEventType.Error, translator.Translate("installer unexpectedly quit"));
                        msiResult = MessageResult.OK;
                        break;

                    // Follows the same sequence as FatalExit, with an OutOfDiskSpace event
                    // carrying the record text and a translated Error.
                    case InstallMessage.OutOfDiskSpace:
                        messageNotifier.SendInstallationFailedMessage(item);
                        log.Error($"MsiMessage - OutOfDiskSpace: {messageRecord}");
                        messageNotifier.SendInstallMessage(InstallExecutorEventType.OutOfDiskSpace, messageRecord.ToString());
                        messageNotifier.SendInstallMessage(InstallExecutorEventType.Error, translator.Translate("Out of disk space"));
                        msiResult = MessageResult.OK;
                        break;

                    case InstallMessage.FilesInUse:
                        msiResult = FireFilesInUse(messageRecord);
                        break;

                    // Sends an Info event, then resets progress to 0 for the item.
                    case InstallMessage.Initialize:
                        messageNotifier.SendInstallMessage(InstallExecutorEventType.Info, translator.Translate("Installation started"));
                        messageNotifier.SendInstallationStartMessage(item);
                        msiResult = MessageResult.OK;
                        break;

                    case InstallMessage.Terminate:
                        messageNotifier.SendInstallMessage(InstallExecutorEventType.Terminate, translator.Translate("Installation terminated"));
                        msiResult = MessageResult.OK;
                        break;

                    // These types are answered OK only when the record carries the reboot-required
                    // text; otherwise the result stays None.
                    case InstallMessage.User:
                    case InstallMessage.ResolveSource:
                    case InstallMessage.ShowDialog:
                    case InstallMessage.RMFilesInUse:
                    case InstallMessage.InstallStart:
                    case InstallMessage.InstallEnd:
                        if (IsRebootRequiredMessage(messageRecord))
                        {
                            return MessageResult.OK;
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                // The exception is passed on for logging, and the installer still receives
                // msiResult.
                messageNotifier.SendInstallationFailedMessage(item, ex);
            }

            return msiResult;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Field 0 must be non-null and match the reboot text ignoring case; subscribers are
        /// notified before true is returned, and with no subscribers the event call does nothing.
        /// </summary>
        private bool IsRebootRequiredMessage(Record atRecord)
        {
            bool rebootRequired = atRecord.FieldCount >= 0 && atRecord[0] != null && RebootRequiredInstallerMessage.Equals(atRecord[0].ToString(), StringComparison.InvariantCultureIgnoreCase);

            if (rebootRequired)
            {
                OnRebootRequiredMessageAppeared?.Invoke();
            }

            return rebootRequired;
        }

        /// <summary>
        /// Fields after 0 are read in pairs of process name and window title. With FieldCount 4,
        /// i=1 reads fields 1 and 2, and i=3 reads fields 3 and 4. The window title is preferred,
        /// the process name is used when the title is empty, and pairs that are empty in both are
        /// skipped.
        /// </summary>
        private MessageResult FireFilesInUse(Record record)
        {
            // Add processes name and application name to the applications list
            var applications = new List<string>();

            log.Debug($"Files In Use Record Dump:");
            for (int i = 1; i < record.FieldCount; i += 2)
            {
                string processname = record[i].ToString().Trim();
                string appname = record[i + 1].ToString().Trim();
                log.Debug($"    {i}: Process Name: \"{processname}\"   Window Title: \"{appname}\"");

                // Do not notify about installers (OrionInstaller), we need to know about the applications
                // that are locking files, not the installer itself
                if (processname.Equals("OrionInstaller", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                if (appname.Length != 0)
                {
                    applications.Add(appname);
                }
                else if (processname.Length != 0)
                {
                    applications.Add(processname);
                }
            }

            // The text comes from field 0, and Result is preset to Cancel; nothing changes it
            // before it is logged below.
            FilesInUseEventArgs args = new FilesInUseEventArgs
            {
                Message = record[0].ToString(),
                Result = MessageResult.Cancel,
                FilesInUse = applications
            };

            log.Debug("Files In Use Arguments:");
            int index = 0;
            foreach (string filesinuse in args.FilesInUse)
            {
                log.Debug($"    {index++}: \"{filesinuse}\"");
            }

            log.Debug($"Files In Use: someone returned: {args.Result} ({(int)args.Result})");

            SendFilesInUseMessage(args);

            // Cancel is returned whatever the list holds; the applications only reach observers
            // through the FilesInUse event.
            return MessageResult.Cancel;
        }

        private void SendFilesInUseMessage(FilesInUseEventArgs args)
        {
            Require.NotNull(messageNotifier, nameof(messageNotifier));

            // Observers read the event args under the "filesinuse" key of the message's Arguments.
            var arguments = new Dictionary<string, object>
            {
                { "filesinuse", args }
            };

            messageNotifier.SendInstallMessage(InstallExecutorEventType.FilesInUse, "files in use", arguments);
        }
        #endregion

        #region Delegates

        /// <summary>
        /// Used for any necessary callbacks that need to happen if a given item requests a reboot.
        /// </summary>
        public event Action OnRebootRequiredMessageAppeared;

        #endregion
    }
}
