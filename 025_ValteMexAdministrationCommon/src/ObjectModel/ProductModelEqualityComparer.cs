/*
 * Lets ProductModel instances act as keys in sets, dictionaries and Distinct. Same-reference and
 * null pairs are settled directly, and all other comparisons go to ProductModel.IsEqual.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.ObjectModel
{
	public class ProductModelEqualityComparer : IEqualityComparer<ProductModel>
	{
		public static readonly ProductModelEqualityComparer Instance = new ProductModelEqualityComparer();

		public bool Equals(ProductModel x, ProductModel y)
		{
			if (ReferenceEquals(x, y))
				return true;
			if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
				return false;
			// The hash below must stay consistent with whatever IsEqual compares, or equal
			// products could land in different buckets.
			return x.IsEqual(y);
		}

		/// <summary>
		/// Hashes Id and Version with the same pattern as PackageReferenceComparer, with Id
		/// lowercased before hashing.
		/// </summary>
		public int GetHashCode(ProductModel obj)
		{
			// Unchecked lets the multiplication wrap instead of throwing in checked builds.
			unchecked
			{
				return ((13 * 7) + (obj.Id != null ? obj.Id.ToLowerInvariant().GetHashCode() : 0)) * 7 + (obj.Version != null ? obj.Version.GetHashCode() : 0);
			}
		}
	}
}
