/*
 * Compares product models by Id together with Stage, with reference and null checks first, and
 * hashes both fields so that models counted as equal get the same hash.
 */
using System.Collections.Generic;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.DataProviders.Comparers
{
    public class PackageIdAndStageEqualityComparer : IEqualityComparer<ProductModel>
    {
        public bool Equals(ProductModel x, ProductModel y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }
            if (x == null || y == null)
            {
                return false;
            }
            return object.Equals(x.Id, y.Id) &&
                   object.Equals(x.Stage, y.Stage);
        }

        public int GetHashCode(ProductModel obj)
        {
            unchecked
            {
                var hashCode = 13;
                // Hashing the upper-cased Id gives ids that differ only in case the same hash,
                // while Equals still compares them exactly.
                hashCode = (hashCode * 7) + (obj.Id == null ? 0 : obj.Id.ToUpperInvariant().GetHashCode());
                hashCode = (hashCode * 7) + (obj.Stage.GetHashCode());
                return hashCode;
            }
        }
    }
}
