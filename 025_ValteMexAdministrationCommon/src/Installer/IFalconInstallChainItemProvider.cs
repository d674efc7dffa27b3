/*
 * Contract that maps installer metadata to an install chain item.
 */
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.ProductCatalog.Model.Metadata;

namespace ValteMex.Administration.Common.Installer
{
    public interface IFalconInstallChainItemProvider
    {
        InstallChainItem GetInstallChainItem(InstallerMetadata installer);
    }
}
