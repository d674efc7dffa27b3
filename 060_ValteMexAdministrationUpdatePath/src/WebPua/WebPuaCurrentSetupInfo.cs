/*
 * Builds the view of an existing installation from a WebPuaUpdateOptions request. Setup copies the
 * OS and DB versions, looks each installed package reference up in the product catalog, keeps
 * products and bundles, and hands them to AddProducts. AddProducts merges them into the product
 * list and collects their component and opkg requirements into the component list. Both lists keep
 * one entry per Id, compared case-insensitively, and prefer the higher version. IsPendingReboot is
 * never assigned, so it is always false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdatePathResolver.WebPua
{
	internal class WebPuaCurrentSetupInfo : ICurrentSetupInfo
	{
		private readonly IProductCatalogProvider catalogProvider;
		private readonly IProductCatalogQueryProviderFactory productCatalogQueryProviderFactory;
		private readonly IRequirementsProvider requirementsProvider;

		private IProductCatalogQueryProvider productCatalogQueryProvider;

		private readonly List<ProductModel> products = new List<ProductModel>();
		private readonly List<ProductModel> components = new List<ProductModel>();

		public WebPuaCurrentSetupInfo(
			IProductCatalogProvider catalogProvider,
			IProductCatalogQueryProviderFactory productCatalogQueryProviderFactory,
			IRequirementsProvider requirementsProvider)
		{
			this.catalogProvider = catalogProvider;
			this.productCatalogQueryProviderFactory = productCatalogQueryProviderFactory;
			this.requirementsProvider = requirementsProvider;
		}

		public IReadOnlyList<ProductModel> Products => products;
		public IReadOnlyList<ProductModel> Components => components;
		public OsVersions OsVersion { get; private set; }
		public DbVersions DbVersion { get; private set; }
		public bool IsPendingReboot { get; }

		/// <summary>
		/// The query provider is created from the full catalog on first access and then cached, so
		/// later catalog changes are not seen by this instance.
		/// </summary>
		private IProductCatalogQueryProvider ProductCatalogQueryProvider
		{
			get
			{
				if (productCatalogQueryProvider == null)
				{
					var packages = catalogProvider.GetProductCatalogModel().Catalog.ToList();
					productCatalogQueryProvider = productCatalogQueryProviderFactory.Create(packages);
				}

				return productCatalogQueryProvider;
			}
		}

		public void Setup(WebPuaUpdateOptions options)
		{
			OsVersion = options.OsVersion;
			DbVersion = options.DbVersion;
			// This local list holds only catalog matches of product or bundle type. AddProducts
			// merges it into the field of the same name.
			var products = options.InstalledProducts
				.Select(x => ProductCatalogQueryProvider.Find(x))
				.Where(x => x.Type.IsProductOrBundle())
				.ToList();
			AddProducts(products);
		}

		/// <summary>
		/// Calls merge into what earlier calls added and do not replace it. Components are derived
		/// only from the packages passed in this call.
		/// </summary>
		public void AddProducts(IReadOnlyCollection<ProductModel> packages)
		{
			UpdateListWithPackages(products, packages);
			AddComponentsFromProducts(packages);
		}

		private void AddComponentsFromProducts(IEnumerable<ProductModel> packages)
		{
			// Requirements are de-duplicated by ProductModelEqualityComparer here.
			// UpdateListWithPackages then keeps the highest version per Id.
			var requirements = packages.SelectMany(x => requirementsProvider.GetAllRequirements(x))
				.Where(x => x.Type.IsComponentOrOpkg())
				.Distinct(ProductModelEqualityComparer.Instance);
			UpdateListWithPackages(components, requirements);
		}

		/// <summary>
		/// For example, if the list holds A 1.0 and the packages are a 2.0 and B 1.0, then a 2.0
		/// replaces A because the Ids match case-insensitively, and B is added. An equal version
		/// keeps the existing entry. The list is rebuilt in dictionary value order, and its Ids
		/// stay unique, which lets ToDictionary succeed on the next call.
		/// </summary>
		private static void UpdateListWithPackages(List<ProductModel> list, IEnumerable<ProductModel> packages)
		{
			var dict = list.ToDictionary(x => x.Id, StringComparer.InvariantCultureIgnoreCase);
			foreach (var pack in packages)
			{
				if (!dict.TryGetValue(pack.Id, out var existing) || pack.Version > existing.Version)
				{
					dict[pack.Id] = pack;
				}
			}

			list.Clear();
			list.AddRange(dict.Values);
		}
	}
}
