/*
 * Supplies no custom packages: Products and Components are each an empty array created once per
 * instance and returned on every read.
 */
using System.Collections.Generic;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.UpdatePathResolver.WebPua
{
	internal class WebPuaPackagesProvider : ICustomPackagesProvider
	{
		public IReadOnlyList<ProductModel> Products { get; } = new ProductModel[] { };
		public IReadOnlyList<ProductModel> Components { get; } = new ProductModel[] { };
	}
}
