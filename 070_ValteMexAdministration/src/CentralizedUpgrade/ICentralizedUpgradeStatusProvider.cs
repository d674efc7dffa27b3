/*
 * Provides the download-and-install status and the updates-available status, and marks a named
 * server as failed with a message.
 */
using ValteMex.Administration.CentralizedUpgrade.WebApi.Model;
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.CentralizedUpgrade
{
    public interface ICentralizedUpgradeStatusProvider
    {
        DownloadAndInstallStatus GetDownloadAndInstallStatus();

        UpdatesAvailableStatus GetUpdatesAvailableStatus();

        void SetServerFailedState(string server, string message);
    }
}
