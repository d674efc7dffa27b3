/*
 * Reporter contract with one publish method per installation event: start, progress, download
 * errors, generic errors, cancellation, completion, files in use, uninstall progress or failure,
 * and a required reboot. Through IReporter, each reporter also names its PublishDestination.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.Common.Installer
{
    public interface IInstallationReporter : IReporter
    {
        void PublishInstallationStarted();

        void PublishInstallProgress(float progress, string message);

        void PublishDownloadError(string fileName, string message, bool downloadFromMainPoller);

        void PublishGenericError(ErrorReport report);

        void PublishInstallationCancelled();

        void PublishInstallationCompleted();

        void PublishFileInUseError(IEnumerable<string> message);

        /// <summary>
        /// Uninstall progress is an int here, while install progress in PublishInstallProgress is a
        /// float.
        /// </summary>
        void PublishUninstallationProgress(int progress, string message);

        void PublishUninstallationFailed(ErrorReport report);

        void PublishRebootRequired();
    }
}
