/*
 * Root of the product catalog JSON: the products in Catalog plus catalog-wide data such as
 * Version, Signature and an installer description. MetadataAccessor reads only Version from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Administration.ProductCatalog.Model
{
	[Serializable]
	public sealed class ProductCatalogModel
	{
		public static readonly int SchemaVersion = 2;

		public ProductCatalogModel()
		{
		}

		private IEnumerable<ProductModel> catalog;

		/// <summary>
		/// Never null when read; a missing list becomes an empty sequence.
		/// </summary>
		public IEnumerable<ProductModel> Catalog { get { return catalog ?? (catalog = Enumerable.Empty<ProductModel>()); } set { catalog = value; } }

		public InstallerModel FalconMetadata { get; set; }

		public int Version { get; set; }

		public string Signature { get; set; }

		public DateTime? GlobalDateTime { get; set; }

		public bool Legacy { get; set; }
	}
}
