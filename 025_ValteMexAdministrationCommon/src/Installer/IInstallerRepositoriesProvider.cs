/*
 * Contract returning repository URIs, as an array, for a read-only collection of selected
 * products.
 */
using System;
using System.Collections.Generic;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;

namespace ValteMex.Administration.Common.Installer
{
    public interface IInstallerRepositoriesProvider
    {
        Uri[] GetRepositoryLinks(IReadOnlyCollection<SelectedProduct> selectedProducts);
    }
}
