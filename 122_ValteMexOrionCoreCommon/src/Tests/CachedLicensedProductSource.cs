/*
 * Serves a fixed list of licensed products through ILicensedProductSource, captured once at
 * construction.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using ValteMex.Licensing.Framework;
using ValteMex.Orion.Core.Common.Licensing;

namespace ValteMex.Orion.Core.Common.Tests
{ 
internal class CachedLicensedProductSource : ILicensedProductSource
{
    private readonly ReadOnlyCollection<ILicensedProduct> LicensedProducts;

    public CachedLicensedProductSource(IEnumerable<ILicensedProduct> products)
    {
        // ToList copies the sequence now, so later changes to the source collection are not seen,
        // and AsReadOnly blocks changes through the returned collection.
        this.LicensedProducts = products.ToList().AsReadOnly();
    }

    IEnumerable<ILicensedProduct> ILicensedProductSource.GetLicensedModules()
    {
        return this.LicensedProducts;
    }
}
}
