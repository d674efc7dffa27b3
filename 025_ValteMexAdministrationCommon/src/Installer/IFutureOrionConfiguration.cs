/*
 * Contract exposing a settable list of selected products that callers can read, change or replace.
 */
using System.Collections.Generic;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;

namespace ValteMex.Administration.Common.Installer
{
    public interface IFutureOrionConfiguration
    {
        IList<SelectedProduct> SelectedProducts { get; set; }
    }
}
