/*
 * Saves and loads installation-session values through a repository that serializes them as JSON
 * under fixed string keys: main poller target products and features, the install and upgrade plan,
 * the updates-available status and the session starter data. Target products are filtered against
 * the catalog before saving, keeping only entries the catalog finds and classifies as product,
 * bundle, platform or hotfix. Most reads treat an InvalidOperationException from the repository as
 * a missing value and return null, and some methods swallow other exceptions after logging them at
 * debug level, so callers must expect null results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.DataProviders.Session;
using ValteMex.Administration.Installer.Utils;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.UpdatePathResolver;
using ValteMex.ReleaseManagement.Model;
using Require = ValteMex.Administration.Contract.Utils.Require;

namespace ValteMex.Administration.Installer
{
	public class InstallationSessionValuesProvider : IInstallationSessionValuesProvider
	{
		/// <summary>
		/// Keys for values in the repository; renaming one leaves values saved under the old key
		/// unreachable.
		/// </summary>
		public const string MainPollerInstalledProductsKey = "MainPollerInstalledProducts";
		public const string SessionStarterDataKey = "SessionStarterData";
		public const string MainPollerInstalledFeaturesKey = "MainPollerInstalledFeatures";
		public const string MainPollerUpgradePlanKey = "MainPollerUpgradePlan";
		public const string UpdatesAvailableStatusKey = "UpdatesAvailableStatus";

		private readonly IInstallationSessionValuesRepository installationSessionValuesRepository;
		private readonly IFilteredCatalogPackagesProvider catalogPackagesProvider;
		private readonly ILogger logger;

		public InstallationSessionValuesProvider(IInstallationSessionValuesRepository installationSessionValuesRepository, Func<Type, ILogger> loggerFactory, IUpdateModeStore updateModeStore, IFilteredCatalogPackagesProvider catalogPackagesProvider)
		{
			Require.NotNull(installationSessionValuesRepository, nameof(installationSessionValuesRepository));
			Require.NotNull(loggerFactory, nameof(loggerFactory));
			Require.NotNull(updateModeStore, nameof(updateModeStore));
			Require.NotNull(catalogPackagesProvider, nameof(catalogPackagesProvider));
			this.installationSessionValuesRepository = installationSessionValuesRepository;
			this.catalogPackagesProvider = catalogPackagesProvider;
			// The logger is created for the runtime type, so a subclass logs under its own type.
			this.logger = loggerFactory.Invoke(this.GetType());
		}

		[CanBeNull]
		public PackageReference[] GetMainPollerTargetProducts()
		{
			// No catch here, so unlike the features read any repository exception reaches the
			// caller; a stored null list gives null.
			List<PackageReference> installedProducts = installationSessionValuesRepository.GetValueFromJson<List<PackageReference>>(MainPollerInstalledProductsKey);
			return installedProducts?.ToArray();
		}

		[CanBeNull]
		public string[] GetMainPollerTargetFeatures()
		{
			List<string> installedFeatures = null;
			try
			{
				// An InvalidOperationException is taken to mean no features are stored and yields
				// null instead of an error.
				installedFeatures = installationSessionValuesRepository.GetValueFromJson<List<string>>(MainPollerInstalledFeaturesKey);
			}
			catch (InvalidOperationException)
			{
				logger.Debug("There is no features stored in session values");
			}

			return installedFeatures?.ToArray();
		}

		public void SetMainPollerTargetProducts([NotNull]PackageReference[] installedProducts)
		{
			try
			{
				// Filtering returns null for empty input and may also return an empty result; null
				// is replaced by an empty array before saving. Example: for [A, B] where the
				// catalog knows only A, as a product, [A] is saved.
				PackageReference[] targetProducts = FilterOutTargetProducts(installedProducts);
				string targets =
					targetProducts.IsNullOrEmpty()
					? "empty list of target products"
					: string.Join(", ", targetProducts.Select(product => $"{product.Name}:{product.Version}"));

				logger.Info($"Setting main poller target products: {targets}");
				installationSessionValuesRepository.SetValueInJson(MainPollerInstalledProductsKey, targetProducts ?? new PackageReference[0]);
			}
			catch (ArgumentNullException exception)
			{
				// Only ArgumentNullException is wrapped, naming the missing parameter; any other
				// exception propagates unchanged.
				throw new InstallationSessionValueException($"Missing value '{exception.ParamName}' while saving Main Poller Installed Products to Installation Session Values", exception);
			}
		}

		public void SetInstallUpgradePlan([CanBeNull]InstallAndUpgradePlan upgradePlan)
		{
			// A null plan is stored as a new empty plan, so a later read returns an object rather
			// than null for that case.
			installationSessionValuesRepository.SetValueInJson(MainPollerUpgradePlanKey, upgradePlan ?? new InstallAndUpgradePlan());
		}

		[CanBeNull]
		public InstallAndUpgradePlan GetInstallUpgradePlan()
		{
			try
			{
				return installationSessionValuesRepository.GetValueFromJson<InstallAndUpgradePlan>(MainPollerUpgradePlanKey);
			}
			catch (InvalidOperationException)
			{
				logger.Debug("There is no upgrade plan stored in session values");
				return null;
			}
		}


		public void SetUpdatesAvailableStatus([CanBeNull] UpdatesAvailableStatus status)
		{
			try
			{
				// Failures are logged and swallowed, so a caller cannot tell whether the status
				// was saved.
				installationSessionValuesRepository.SetValueInJson(UpdatesAvailableStatusKey, status);
			}
			catch (Exception exception)
			{
				logger.Debug($"Unable to set value for key \"${UpdatesAvailableStatusKey}\". Error: {exception}");
			}
		}

		[CanBeNull]
		public UpdatesAvailableStatus GetUpdatesAvailableStatus()
		{
			try
			{
				return installationSessionValuesRepository.GetValueFromJson<UpdatesAvailableStatus>(UpdatesAvailableStatusKey);
			}
			catch (InvalidOperationException)
			{
				return null;
			}
			catch (Exception exception)
			{
				logger.Debug($"Unable to get value for key \"${UpdatesAvailableStatusKey}\". Error: {exception}");
				return null;
			}
		}

		public void SetSessionStarterData(SessionStarterData sessionStarterData)
		{
			try
			{
				installationSessionValuesRepository.SetValueInJson(SessionStarterDataKey, sessionStarterData);
			}
			catch (Exception exception)
			{
				logger.Debug($"Unable to set value for key \"${SessionStarterDataKey}\". Error: {exception}");
			}
		}

		public SessionStarterData GetSessionStarterData()
		{
			try
			{
				// Every exception, including a missing value, is logged and turned into null.
				return installationSessionValuesRepository.GetValueFromJson<SessionStarterData>(SessionStarterDataKey);
			}
			catch (Exception exception)
			{
				logger.Debug($"Unable to get value for key \"${SessionStarterDataKey}\". Error: {exception}");
				return null;
			}
		}

		private PackageReference[] FilterOutTargetProducts(PackageReference[] packages)
		{
			// Null or empty input returns null, which the caller replaces with an empty array.
			if (packages.IsNullOrEmpty())
			{
				return null;
			}

			// Each reference is resolved through the catalog; packages the catalog does not find,
			// and types other than product, bundle, platform or hotfix, are dropped, and the rest
			// are converted back to references.
			return packages.Select(p => catalogPackagesProvider.Find(p))
			               .Where(pm => pm != null &&
			                           (pm.IsProduct() || pm.IsBundle() || pm.IsOrionPlatform() || pm.IsHotfix()))
			               .Select(pm => pm.ToPackageReference()).ToArrayIfNeeded();
		}
	}
}
