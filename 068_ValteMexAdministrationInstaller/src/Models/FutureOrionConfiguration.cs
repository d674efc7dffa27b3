/*
 * Implements IFutureOrionConfiguration as a mutable holder of selected products, starting from an
 * empty list so callers can add entries without a null check.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;

namespace ValteMex.Administration.Installer.Models
{
    internal class FutureOrionConfiguration : IFutureOrionConfiguration
    {
        public IList<SelectedProduct> SelectedProducts { get; set; }

        public FutureOrionConfiguration()
        {
            SelectedProducts = new List<SelectedProduct>();
        }
    }
}
