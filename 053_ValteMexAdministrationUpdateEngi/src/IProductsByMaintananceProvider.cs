/*
 * Adjusts a product selection to maintenance or to latest versions, and lists the latest versions
 * of installed products. It also carries the reset contract of IResetable.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;

namespace ValteMex.Administration.UpdateEngine
{
    public interface IProductsByMaintananceProvider : IResetable
    {
        IReadOnlyCollection<SelectedProduct> AdjustToMaintanance(IReadOnlyCollection<SelectedProduct> selectedProducts);
        IReadOnlyCollection<SelectedProduct> AdjustToLatest(IReadOnlyCollection<SelectedProduct> selectedProducts);

        IList<SelectedProduct> GetLatestVersionsOfInstalledProducts();
    }
}
