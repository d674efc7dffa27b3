/*
 * Sends installation progress and errors to the console and to a logger made for this type, while
 * most lifecycle notifications are accepted and ignored. Progress lines are deduplicated against
 * the last message. Errors print a short form to the console and log a fuller form.
 */
using System;
using System.Collections.Generic;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Installer.Silent.Reporters
{
    public class InstallationReporter : IInstallationReporter
    {
        private readonly ILogger logger;

        /// <summary>
        /// Last progress text printed; it starts null, so the first non-null message is always
        /// printed.
        /// </summary>
        private string lastProgressMessage;

        public InstallationReporter(Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.logger = loggerFactory(GetType());
        }

        /// <summary>
        /// The numeric progress is ignored and only a change of message produces output. Example:
        /// messages A, A, B print A, then B.
        /// </summary>
        public void PublishInstallProgress(float progress, string message)
        {
            if (message != this.lastProgressMessage)
            {
                this.lastProgressMessage = message;
                ReportInfo(message);
            }
        }

        public void PublishDownloadError(string fileName, string message, bool downloadFromMainPoller)
        {
            string errorMessage = $"File: {fileName}, Message: {message}, Download from main poller: {downloadFromMainPoller}";
            ReportError(errorMessage);
        }

        public void PublishGenericError(ErrorReport report)
        {
            string message = report.ErrorMessage;

            // Builds "Type: message" plus details on the next line, dropping each part that is
            // null or empty. Example: type IOException, message Disk full and no details give
            // "IOException: Disk full".
            string detailedMessage = (FormatIfNonEmpty("{0}: ", report.ExceptionType) + message + FormatIfNonEmpty(Environment.NewLine + "{0}", report.ErrorDetails));
            ReportError(message, detailedMessage);
        }

        public void PublishUninstallationProgress(int progress, string message)
        {
        }

        public void PublishUninstallationFailed(ErrorReport report)
        {
        }

        public void PublishInstallationStarted()
        {
        }

        public void PublishInstallationCompleted()
        {
        }

        public void PublishInstallationCancelled()
        {
        }

        public void PublishFileInUseError(IEnumerable<string> message)
        {
            // Each file name goes on its own line after the prefix.
            string formattedMessage = "Files in use: " + string.Join(Environment.NewLine, message);
            ReportError(formattedMessage);
        }

        public void PublishRebootRequired()
        {
        }

        public PublishDestination PublishDestination => PublishDestination.Console;

        private void ReportInfo(string message)
        {
            Console.WriteLine(message);
            logger.Info(message);
        }

        /// <summary>
        /// Without separate details, the console and the log get the same text.
        /// </summary>
        private void ReportError(string message)
        {
            ReportError(message, message);
        }

        private void ReportError(string message, string detailedMessage)
        {
            Console.WriteLine($"(Installation Error) {message}");
            logger.Error(detailedMessage);
        }

        private static string FormatIfNonEmpty(string template, string text)
        {
            return string.IsNullOrEmpty(text) ? string.Empty : string.Format(template, text);
        }
    }
}
