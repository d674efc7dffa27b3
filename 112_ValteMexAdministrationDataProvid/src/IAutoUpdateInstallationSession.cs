/*
 * Declares a single operation that configures auto-update from the given installer metadata.
 */
using ValteMex.Administration.ProductCatalog.Model.Metadata;

namespace ValteMex.Administration.DataProviders
{
    public interface  IAutoUpdateInstallationSession
    {
        void ConfigureAutoupdate(InstallerMetadata installerMetadata);
    }
}
