/*
 * Looks up products in a ProductModel sequence by id, or by id and version, and leaves each match
 * to ProductModel.IsEqual. Other methods derive the newest release-stage version and the newest
 * entry per id, and build readable listings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;
using Version = System.Version;

namespace ValteMex.Administration.Common.ObjectModel
{
	public static class ProductModelEnumerableExtensions
	{
		/// <summary>
		/// Like Enumerable.First, this throws InvalidOperationException when nothing matches.
		/// </summary>
		public static ProductModel First(this IEnumerable<ProductModel> elements, String id, Version version)
		{
			return elements.First(e => e.IsEqual(id, version));
		}

		public static ProductModel First(this IEnumerable<ProductModel> elements, PackageReference reference)
		{
			Require.NotNull(reference, "reference");
			// The reference's Name is passed as the id, so lookups by reference and by id share
			// one match rule.
			return elements.First(reference.Name, reference.Version);
		}

		public static ProductModel FirstOrDefault(this IEnumerable<ProductModel> elements, String id, Version version)
		{
			// These overloads return null instead of throwing when no product matches.
			return elements.FirstOrDefault(e => e.IsEqual(id, version));
		}

		public static ProductModel FirstOrDefault(this IEnumerable<ProductModel> elements, String id)
		{
			return elements.FirstOrDefault(e => e.IsEqual(id));
		}

		public static ProductModel FirstOrDefault(this IEnumerable<ProductModel> elements, PackageReference reference)
		{
			Require.NotNull(reference, "reference");
			return elements.FirstOrDefault(e => e.IsEqual(reference.Name, reference.Version));
		}

		public static bool Any(this IEnumerable<ProductModel> elements, String id)
		{
			return elements.Any(e => e.IsEqual(id));
		}

		public static bool Any(this IEnumerable<ProductModel> elements, String id, Version version)
		{
			return elements.Any(e => e.IsEqual(id, version));
		}

		public static Version GetLatestVersionOfRtmOrHotfix(this IEnumerable<ProductModel> elements)
		{
			// Only Rtm and Hf stages count. With none present, Max over the reference-type Version
			// returns null rather than throwing.
			return elements.Where(x => x.Stage == ProductStage.Rtm || x.Stage == ProductStage.Hf).Select(update => update.Version).Max();
		}

		public static IEnumerable<ProductModel> GetProductsWithHighestVersion(this IEnumerable<ProductModel> elements)
		{
			// Groups by Id with case-sensitive string equality, then takes the first entry whose
			// version equals the group maximum. For example, Core 1.0, Core 2.0 and Tools 3.0
			// yield Core 2.0 and Tools 3.0. The maximum is recomputed for each item inspected.
			return elements.GroupBy(p => p.Id).Select(p => p.First(r => r.Version == p.Select(x => x.Version).Max()));
		}

		public static string ToIdVersionString(this IEnumerable<ProductModel> elements)
		{
			return string.Join(", ", elements.Select(x => x.ToIdVersionString()));
		}

		public static string ToListInString(this IEnumerable<ProductModel> elements)
		{
			// Puts each product's ToString output on its own line.
			return string.Join(Environment.NewLine, elements.Select(p => p.ToString()));
		}
	}
}
