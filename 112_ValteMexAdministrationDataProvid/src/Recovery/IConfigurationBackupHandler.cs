/*
 * Declares paired backup and restore calls for the connection string, WPM agent id and WPM
 * settings, plus one-way calls for website settings, core version and all required data.
 */
namespace ValteMex.Administration.DataProviders.Recovery
{
    public interface IConfigurationBackupHandler
    {
        void BackupConnectionString();
        void RestoreConnectionString();

        void BackupWpmAgentId();
        void RestoreWpmAgentId();

        void BackupWpmAgentSettings();
        void RestoreWpmAgentSettings();

        void SaveWebsiteSettings();

        void BackupCoreVersion();
        void BackupAllRequiredData();
    }
}
