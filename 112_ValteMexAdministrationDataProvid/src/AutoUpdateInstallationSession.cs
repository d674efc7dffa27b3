using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model.Metadata;

namespace ValteMex.Administration.DataProviders
{
    /// <summary>
    /// Hands the installer found in the catalog to the auto-update state of the host: its version,
    /// location and checksum become the auto-update metadata, and the check is marked done, which
    /// releases the auto-update engine waiting on it.
    /// </summary>
    public class AutoUpdateInstallationSession : IAutoUpdateInstallationSession
    {
        private readonly IHostConfiguration hostConfiguration;

        public AutoUpdateInstallationSession(IHostConfiguration hostConfiguration)
        {
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));

            this.hostConfiguration = hostConfiguration;
        }

        public void ConfigureAutoupdate(InstallerMetadata installerMetadata)
        {
            Require.NotNull(installerMetadata, nameof(installerMetadata));

            InstallerMetadata metadata = hostConfiguration.AutoUpdate.Metadata;
            metadata.Version = installerMetadata.Version;
            metadata.Uri = installerMetadata.Uri;
            metadata.Checksum = installerMetadata.Checksum;
            hostConfiguration.AutoUpdate.IsChecked.Set();
        }
    }
}
