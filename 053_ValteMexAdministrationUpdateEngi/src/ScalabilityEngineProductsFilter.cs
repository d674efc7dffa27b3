/*
 * Filters package references by the role of the current server. On additional poller and
 * additional website servers, only packages kept by IsCompatible are returned: a package must be
 * found in the catalog and must be Observability, the Orion platform, or have an authoritative
 * installer whose installation-type conditions all allow installation. On a main poller every
 * package passes, and on any other role none does. The catalog is loaded lazily and cached, and
 * the refresh service clears the cache through Reset.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.InstallExecutor.InstallerConditions;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;
using System.Collections.Generic;
using System.Linq;
using ConditionResult = ValteMex.ReleaseManagement.Model.ConditionResult;

namespace ValteMex.Administration.UpdateEngine
{
	public class ScalabilityEngineProductsFilter : IScalabilityEngineProductsFilter, IResetable
	{
		private readonly IRefreshService refreshService;
		private readonly IServerRoleProvider serverRoleProvider;
		private readonly IProductCatalogProvider catalogProvider;
		private readonly IInstallerConditionFactory conditionFactory;
		private readonly ILogger log;
		/// <summary>
		/// Cached catalog, null until first read and again after each Reset.
		/// </summary>
		private IEnumerable<ProductModel> catalog;

		private IEnumerable<ProductModel> Catalog
		{
			get
			{
				using (refreshService.LockRefresh())
				{
					// The cache is filled on first access while holding the lock returned by
					// LockRefresh.
					return catalog ?? (catalog = catalogProvider.GetProductCatalogModel().Catalog);
				}
			}
		}

		public ScalabilityEngineProductsFilter(IRefreshService refreshService,
			IServerRoleProvider serverRoleProvider,
			IProductCatalogProvider catalogProvider,
			IInstallerConditionFactory conditionFactory,
			System.Func<System.Type, ILogger> loggerFactory)
		{
			Require.NotNull(refreshService, nameof(refreshService));
			Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));
			Require.NotNull(catalogProvider, nameof(catalogProvider));
			Require.NotNull(conditionFactory, nameof(conditionFactory));
			Require.NotNull(loggerFactory, nameof(loggerFactory));

			this.refreshService = refreshService;
			this.serverRoleProvider = serverRoleProvider;
			this.catalogProvider = catalogProvider;
			this.conditionFactory = conditionFactory;
			log = loggerFactory(GetType());

			// Registers this instance so the refresh service calls Reset and drops the cached
			// catalog.
			this.refreshService.Subscribe(this);
		}

		public void Reset(RefreshType type)
		{
			catalog = null;
		}

		public IEnumerable<PackageReference> GetAllowedPackages(IEnumerable<PackageReference> products)
		{
			switch (serverRoleProvider.InstallationRole.ServerType)
			{
				case OrionServerType.AdditionalPoller:
				case OrionServerType.AdditionalWebsite:
					// A package with no catalog entry for its name and version gives null, which
					// IsCompatible rejects.
					var compatibleProducts = products.Where(package => IsCompatible(Catalog.FirstOrDefault(package.Name, package.Version))).ToList();
					log.Info($"Compatible products for {serverRoleProvider.InstallationRole.ServerType}: {compatibleProducts.ToNameVersionString()}");
					return compatibleProducts;
				case OrionServerType.MainPoller:
					return products;
				default:
					// With any other role, GetIncompatibleProducts reports every input package's
					// name.
					return Enumerable.Empty<PackageReference>();
			}
		}

		public IEnumerable<string> GetIncompatibleProducts(IEnumerable<PackageReference> products)
		{
			var compatiblePackages = GetAllowedPackages(products);
			// Except also drops duplicates as judged by PackageReferenceComparer, so a package
			// listed twice is reported once.
			return products.Except(compatiblePackages, new PackageReferenceComparer()).Select(x => x.Name);
		}

		private bool IsCompatible(ProductModel package)
		{
			if (package == null)
			{
				return false;
			}

			if (IsObservability(package) || IsOrionPlatform(package))
			{
				return true;
			}

			return GetAuthoritativeInstallers(package).Any(this.CanBeInstalled);
		}

		private static IEnumerable<InstallerModel> GetAuthoritativeInstallers(ProductModel package)
		{
			// An installer is authoritative when its product code equals the package's product
			// code as a string. Installers with a null code are skipped.
			return package.Installers.Where(i => i.ProductCode != null && i.ProductCode.Equals(package.ProductCode.ToString()));
		}

		private static bool IsOrionPlatform(ProductModel package)
		{
			return package.IsEqual("ORIONPLATFORM");
		}

		private static bool IsObservability(ProductModel package)
		{
			return package.IsEqual("Observability");
		}

		private bool CanBeInstalled(InstallerModel installerModel)
		{
			// An installer without conditions, or with no InstallationType condition (All on an
			// empty set), counts as installable.
			if (installerModel.Conditions == null)
			{
				return true;
			}

			return installerModel.Conditions
				.Where(c => c.Type == ConditionType.InstallationType)
				.All(x => conditionFactory.Create(x).CanBeInstalled() == ConditionResult.Allow);
		}
	}
}
