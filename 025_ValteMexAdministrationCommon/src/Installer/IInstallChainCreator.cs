/*
 * Contract that combines a package path, the user's selected products and the catalog, all passed
 * as arrays, into one InstallChainModel.
 */
using System.ServiceModel;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Common.Installer
{
    public interface IInstallChainCreator
    {
        InstallChainModel CreateInstallChain(ProductModel[] fullPackagePath, SelectedProduct[] selectedProducts, ProductModel[] catalog);
    }
}
