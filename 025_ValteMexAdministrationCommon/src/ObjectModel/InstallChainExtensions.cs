/*
 * Filters an install chain down to product or bundle items and collapses entries that share a
 * product id and version, keeping the first occurrence of each pair.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.ServiceModel;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.ObjectModel
{
	public static class InstallChainExtensions
	{
		public static IEnumerable<InstallChainItem> OnlyProducts(this IEnumerable<InstallChainItem> installChain)
		{
			// Grouping on a Tuple compares keys by value, so items with equal ProductId and
			// ProductVersion fall into one group. GroupBy yields groups in order of each key's
			// first appearance, so the result keeps chain order. The query is lazy and reruns on
			// each enumeration.
			return installChain
				.Where(item => item.Type.IsProduct())
				.GroupBy(x => Tuple.Create(x.ProductId, x.ProductVersion))
				.Select(a => a.First());
		}
		public static IEnumerable<InstallChainItem> OnlyProductsOrBundles(this IEnumerable<InstallChainItem> installChain)
		{
			return installChain
				.Where(item => item.Type.IsProductOrBundle())
				.GroupBy(x => Tuple.Create(x.ProductId, x.ProductVersion))
				.Select(a => a.First());
		}

		public static IEnumerable<InstallChainItem> OnlyProductsOrProductUpdatesOrBundles(this IEnumerable<InstallChainItem> installChain)
		{
			return installChain
				.Where(item => item.Type.IsProductOrBundle())
				.GroupBy(x => Tuple.Create(x.ProductId, x.ProductVersion))
				.Select(a => a.First());
		}
	}
}
