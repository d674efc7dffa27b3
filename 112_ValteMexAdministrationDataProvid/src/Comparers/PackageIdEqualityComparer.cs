/*
 * Treats product models as equal when their Ids match case-insensitively, and hashes the
 * upper-cased Id so that equal models share a hash, with 0 used for a null Id.
 */
using System;
using System.Collections.Generic;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.DataProviders.Comparers
{
    public class PackageIdEqualityComparer : IEqualityComparer<ProductModel>
    {
        public bool Equals(ProductModel x, ProductModel y)
        {
            return string.Equals(x.Id, y.Id, StringComparison.InvariantCultureIgnoreCase);
        }

        public int GetHashCode(ProductModel obj)
        {
            return obj.Id != null ? obj.Id.ToUpperInvariant().GetHashCode() : 0;
        }
    }
}
