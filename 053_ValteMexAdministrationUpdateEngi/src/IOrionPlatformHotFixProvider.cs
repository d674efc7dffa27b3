/*
 * Declares lookups of the installed Orion platform and of the platform hotfix to offer for a
 * product selection, with one overload that takes the maintenance-adjustment flag explicitly.
 */
using System.Collections.Generic;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.UpdateEngine
{
    public interface IOrionPlatformHotFixProvider
    {
        ProductModel GetInstalledOrionPlatform();
        ProductModel GetOrionPlatformWithHotFixToInstall(IReadOnlyCollection<SelectedProduct> selectedProducts, bool adjustToMaintanance);
        ProductModel GetOrionPlatformWithHotFixToInstall(IReadOnlyCollection<SelectedProduct> selectedProducts);
    }
}
