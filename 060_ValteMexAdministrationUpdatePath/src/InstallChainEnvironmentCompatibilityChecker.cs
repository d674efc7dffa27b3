/*
 * Works out which operating systems and databases a set of products or install chain items can all
 * share, and whether one given OS or database is among them. Product overloads expand each product
 * into chain items and hand off to the chain overloads. The yes/no checks call the matching list
 * method and search its result. In both list computations, an item that declares no versions
 * counts as supporting every value of the enum, and the per-item sets are intersected.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdatePathResolver
{
	public class InstallChainEnvironmentCompatibilityChecker : IInstallChainEnvironmentCompatibilityChecker
	{
		private readonly IDisplayVersionFormatter displayVersionFormatter;

		public InstallChainEnvironmentCompatibilityChecker(IDisplayVersionFormatter displayVersionFormatter)
		{
			Require.NotNull(displayVersionFormatter, "displayVersionFormatter");

			this.displayVersionFormatter = displayVersionFormatter;
		}

		public IReadOnlyCollection<OsVersions> GetCompatibleOSes(IReadOnlyCollection<ProductModel> products)
		{
			var installChain = this.ConvertListOfProductsToInstallChain(products);
			return this.GetCompatibleOSes(installChain.AsReadOnly());
		}

		public IReadOnlyCollection<OsVersions> GetCompatibleOSes(IReadOnlyCollection<InstallChainItem> chain)
		{
			Require.NotNull(chain, "chain");

			// An empty chain gives an empty set rather than every OS, and this check also keeps
			// the loop below from leaving result null.
			if (!chain.Any())
			{
				return Utils.Extensions.Collection.EmptyReadOnlyCollection<OsVersions>();
			}

			// Null marks that no item has been seen yet, so the first item's set is taken as is
			// and each later item narrows it; ToList materializes each step.
			IEnumerable<OsVersions> result = null;
			foreach (var installChainItem in chain)
			{
				// An item with an empty OsVersions list places no limit, so items {A, B} and {}
				// give {A, B}.
				var items = !installChainItem.OsVersions.Any()
					? EnumTools.GetAllValues<OsVersions>().AsReadOnly()
					: installChainItem.OsVersions;

				result = result != null ? result.Intersect(items).ToList() : items;
			}

			return result.AsReadOnly();
		}

		public bool IsOsCompatible(IReadOnlyCollection<ProductModel> products, OsVersions os)
		{
			var chain = this.ConvertListOfProductsToInstallChain(products);
			return this.IsOsCompatible(chain.AsReadOnly(), os);
		}

		public bool IsOsCompatible(IReadOnlyCollection<InstallChainItem> chain, OsVersions os)
		{
			var compatible = this.GetCompatibleOSes(chain);
			return compatible.Any(x => x.Equals(os));
		}

		public IReadOnlyCollection<DbVersions> GetCompatibleDatabases(IReadOnlyCollection<ProductModel> products)
		{
			var installChain = this.ConvertListOfProductsToInstallChain(products);
			return this.GetCompatibleDatabases(installChain.AsReadOnly());
		}

		public IReadOnlyCollection<DbVersions> GetCompatibleDatabases(IReadOnlyCollection<InstallChainItem> chain)
		{
			Require.NotNull(chain, "chain");

			IEnumerable<DbVersions> result;
			var anyDbItemFound = false;
			if (chain.Any())
			{
				// Only the highest ProductVersion of each ProductId counts: if the chain holds
				// product X at 1.0 and 2.0, only the 2.0 item's databases enter the intersection.
				var chainItems = chain.GroupBy(item => item.ProductId).Select(item => item.OrderByDescending(product => product.ProductVersion).FirstOrDefault())
					.Where(item => item != null);

				using (var productGroupEnumerator = chainItems.GetEnumerator())
				{
					// The chain is non-empty and each group keeps one item, so the first MoveNext
					// lands on an item; its list is used even when empty, where it stands for
					// every value.
					productGroupEnumerator.MoveNext();
					result = this.GetDbVersionsForIntersection(productGroupEnumerator.Current);
					if (productGroupEnumerator.Current.DbVersions.Any())
					{
						anyDbItemFound = true;
					}

					while (productGroupEnumerator.MoveNext())
					{
						// Later items with no databases are skipped, which leaves the intersection
						// unchanged.
						if (productGroupEnumerator.Current.DbVersions.IsNullOrEmpty())
						{
							continue;
						}

						result = result.Intersect(this.GetDbVersionsForIntersection(productGroupEnumerator.Current));
						anyDbItemFound = true;
					}
				}
			}
			else
			{
				result = new LinkedList<DbVersions>();
			}

			// When no kept item names any database, every DbVersions value is returned; an empty
			// chain still returns the empty list.
			if (!anyDbItemFound && chain.Any())
			{
				return EnumTools.GetAllValues<DbVersions>().AsReadOnly();
			}

			return result.AsReadOnly();
		}

		public bool IsDbCompatible(IReadOnlyCollection<ProductModel> products, DbVersions db)
		{
			var chain = this.ConvertListOfProductsToInstallChain(products);
			return this.IsDbCompatible(chain.AsReadOnly(), db);
		}

		public bool IsDbCompatible(IReadOnlyCollection<InstallChainItem> chain, DbVersions db)
		{
			var compatible = this.GetCompatibleDatabases(chain);
			return compatible.Any(x => x.Equals(db));
		}

		private IEnumerable<InstallChainItem> ConvertListOfProductsToInstallChain(IReadOnlyCollection<ProductModel> products)
		{
			return products.SelectMany(SelectInstallChainItemsFromProduct);
		}

		private IEnumerable<InstallChainItem> SelectInstallChainItemsFromProduct(ProductModel product)
		{
			var displayVersion = this.displayVersionFormatter.GetDisplayVersion(product);

			// A product with no installers still yields one chain item, built with an empty
			// InstallerModel, so it takes part in the checks.
			if (!product.Installers.Any())
			{
				return new[] { new InstallChainItem(product, new InstallerModel(), displayVersion, true) };
			}

			return product.Installers.Select(installer => new InstallChainItem(product, installer, displayVersion, true));
		}

		private IEnumerable<DbVersions> GetDbVersionsForIntersection(InstallChainItem installChainItem)
		{
			if (!installChainItem.DbVersions.Any())
			{
				var dbVersions = EnumTools.GetAllValues<DbVersions>().AsReadOnly();
				return dbVersions;
			}

			return installChainItem.DbVersions;
		}
	}
}
