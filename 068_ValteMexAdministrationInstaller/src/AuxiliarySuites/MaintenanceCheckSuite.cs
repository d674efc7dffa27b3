/*
 * Produces, during install, a mandatory diagnostic that reports products or bundles whose
 * maintenance license does not cover the version about to be installed. DoMaintenanceCheck takes
 * the items to check and a map of licensed versions either from the legacy-platform uninstall
 * chain or from the current install chain. It keeps the highest version of each product, then
 * drops products already covered by a bundle in the set. Items with no license entry, or with an
 * older licensed version, are gathered by CreateIssue into a single expired issue. That issue's
 * resolution text includes a license manager address fetched through a settings service proxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.InstallExecutor.Executors.Uninstall;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Orion.ActiveDiagnostics.Contract;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
   public class MaintenanceCheckSuite : DiagnosticSuiteBase
   {
      private readonly ILegacyModulesDetector legacyModulesDetector;
      private readonly ILogger logger;
      private readonly IProductLicenseDetector productLicenseDetector;

      /// <summary>
      /// Used only in GetWebConsoleLicenseManager, when an issue is being built.
      /// </summary>
      private readonly ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactoryWrapper;

      private readonly ITranslator translator;
      private readonly IUninstallChainItemsProvider uninstallChainItemsProvider;
      private readonly IServerRoleProvider serverRoleProvider;

      public MaintenanceCheckSuite(IProductLicenseDetector productLicenseDetector, ITranslator translator,
         Func<Type, ILogger> loggerFactory, ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactoryWrapper, ILegacyModulesDetector legacyModulesDetector
         , IUninstallChainItemsProvider uninstallChainItemsProvider,
         IServerRoleProvider serverRoleProvider)
      {
         Require.NotNull(productLicenseDetector, nameof(productLicenseDetector));
         Require.NotNull(translator, nameof(translator));
         Require.NotNull(loggerFactory, nameof(loggerFactory));
         Require.NotNull(legacyModulesDetector,nameof(legacyModulesDetector));
         Require.NotNull(uninstallChainItemsProvider,nameof(uninstallChainItemsProvider));
         Require.NotNull(serverRoleProvider,nameof(serverRoleProvider));
         this.productLicenseDetector = productLicenseDetector;
         this.translator = translator;
         this.swAdminInternalProxyFactoryWrapper = swAdminInternalProxyFactoryWrapper;
         this.legacyModulesDetector = legacyModulesDetector;
         this.uninstallChainItemsProvider = uninstallChainItemsProvider;
         this.serverRoleProvider = serverRoleProvider;
         logger = loggerFactory(GetType());
      }

      public override string DisplayName
      {
         get { return translator.Translate("Active maintenance of ValteMex Platform"); }
      }

      public override bool IsMandatory
      {
         get { return true; }
      }

      public override ExecutionScenario ExecutionScenario
      {
         get { return ExecutionScenario.Install; }
      }

      protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
      {
         return DoMaintenanceCheck;
      }

      private CustomerIssue[] DoMaintenanceCheck(InstallChainModel installChainModel)
      {
         // Guards against running before an install chain has been supplied; the failure is raised
         // as InvalidOperationException.
         Require.Constraint<InvalidOperationException>(() => installChainModel != null,
            "InstallChainModel missing, please make sure MaintenanceCheckSuite has been initialized");

         // Scalability engines never report license issues.
         if (serverRoleProvider.InstallationRole.IsScalabilityEngine)
         {
            return Array.Empty<CustomerIssue>();
         }

         InstallChainItem[] itemsToDoLicenseCheck;
         IDictionary<string, Version> allLicensedProducts;
         // With a legacy platform present, products and bundles alike come from the legacy
         // uninstall chain, and licenses are looked up for exactly those models; otherwise only
         // products from the install chain are checked against a map of all licensed versions
         // keyed by product id.
         if (legacyModulesDetector.IsLegacyOrionPlatformInstalled(out _))
         {
            // at least one legacy platform module is installed
            itemsToDoLicenseCheck = uninstallChainItemsProvider
                                    .GetUninstallChainItems(legacyOrion: true)
                                    .OnlyProductsOrBundles()
                                    .ToArrayIfNeeded();

            allLicensedProducts = productLicenseDetector.GetLatestLicensedVersionForLegacyProducts(
                                                           itemsToDoLicenseCheck.Select(p => p.Model)
                                                        );
         }
         else
         {
            itemsToDoLicenseCheck = installChainModel.InstallChain
                                                     .OnlyProducts()
                                                     .ToArrayIfNeeded();

            allLicensedProducts = productLicenseDetector.GetLatestLicensedVersionByProductId();
         }

         // Keeps one entry per product id, the one with the highest version, because sorting
         // happens before grouping and each group keeps input order; e.g. A 2020.2 and A 2019.4
         // leave only A 2020.2.
         InstallChainItem[] allProductsToCheck = itemsToDoLicenseCheck
                                                 .OrderByDescending(item => item.ProductVersion)
                                                 .GroupBy(x => x.ProductId)
                                                 .Select(group => group.First())
                                                 .ToArray();

         // Materialized once because IsInBundles scans it for every product.
         var bundles = GetBundles(allProductsToCheck).ToArray();

         // Products required by any bundle in the set are dropped, so they are judged only through
         // the bundle's own license.
         var productsNotAPartOfBundle = GetProductsThatAreNotAPartOfBundle(allProductsToCheck, bundles);

         // Standalone products and bundles are checked separately with the same rule and then
         // merged; Union also drops any item yielded twice.
         InstallChainItem[] itemsWithoutLicense =
            GetItemsWithoutLicense(productsNotAPartOfBundle, allLicensedProducts)
               .Union(GetItemsWithoutLicense(bundles, allLicensedProducts))
               .ToArray();

         // At most one issue is returned, listing every unlicensed item.
         if (!itemsWithoutLicense.Any()) return Array.Empty<CustomerIssue>();
         return new[] { CreateIssue(itemsWithoutLicense) };
      }

      private InstallChainItem[] GetProductsThatAreNotAPartOfBundle(InstallChainItem[] itemsToDoLicenseCheck,
         InstallChainItem[] bundles)
      {
         return GetProducts(itemsToDoLicenseCheck)
                .Where(product => !IsInBundles(product, bundles))
                .ToArray();
      }

      private IEnumerable<InstallChainItem> GetBundles(InstallChainItem[] itemsToDoLicenseCheck)
      {
         return itemsToDoLicenseCheck.Where(item => item.Type.IsBundle());
      }

      private static IEnumerable<InstallChainItem> GetProducts(InstallChainItem[] itemsToDoLicenseCheck)
      {
         return itemsToDoLicenseCheck.Where(item => item.Type.IsProduct());
      }

      /// <summary>
      /// Lazily yields an item when its id has no license entry or when the licensed version is
      /// lower than the chain version; an equal version passes, e.g. licensed 2020.2 against 2020.2
      /// is fine but against 2020.3 is flagged.
      /// </summary>
      private IEnumerable<InstallChainItem> GetItemsWithoutLicense(IEnumerable<InstallChainItem> itemsToDoLicenseCheck,
         IDictionary<string, Version> allLicensedProducts)
      {
         foreach (InstallChainItem productToCheck in itemsToDoLicenseCheck)
         {
            if (allLicensedProducts.TryGetValue(productToCheck.ProductId, out Version licensedVersion))
            {
               if (licensedVersion < productToCheck.ProductVersion)
               {
                  yield return productToCheck;
               }
            }
            else
            {
               yield return productToCheck;
            }
         }
      }

      private static bool IsInBundles(InstallChainItem item, InstallChainItem[] bundles)
      {
         // An item counts as bundled when any bundle's model lists a requirement matching the
         // item's product id.
         return bundles.Any(bundle => bundle.Model.Requirements.Any(requirement => requirement.IsEqual(item.ProductId)));
      }

      private CustomerIssue CreateIssue(InstallChainItem[] itemsWithoutLicense)
      {
         // Names are joined in the order produced by the union, e.g. "Alpha, Beta"; an empty join
         // leaves the description empty rather than showing a bare heading.
         string productsNames = string.Join(", ", itemsWithoutLicense.Select(y => y.ProductName));
         string localizedReportDescription = productsNames.IsNullOrEmpty()
            ? string.Empty
            : translator.Translate("Maintenance expired for: {0}", productsNames);
         string localizedRenewNow = translator.Translate("Renew now");

         // The report description and the resolution both carry the renewal address, and the
         // resolution ends with the license manager location so the user can check status.
         var customerIssue = new CustomerIssue
         {
            Name = translator.Translate("Product license expired"),
            Description = localizedReportDescription,
            ReportDescription =
               localizedReportDescription + " " + localizedRenewNow +
               ": https://portal.example/renew-maintenance/renew",
            Resolution = translator.Translate("You must renew your maintenance to upgrade.") +
                         "\nhttps://portal.example/renew-maintenance/renew\n" +
                         translator.Translate("Verify your license status on:") + "\n" +
                         GetWebConsoleLicenseManager(),
            FinishTime = DateTime.Now,
            IsKnownUpgradeIssue = true,
            IsMaintenanceIssue = true,
            Severity = IssueSeverity.Expired
         };
         return customerIssue;
      }

      private string GetWebConsoleLicenseManager()
      {
         try
         {
            // Builds the license manager address from the primary website address reported by the
            // settings service; the proxy is disposed after the call.
            using (IOrionSettingsServiceProxy proxy = swAdminInternalProxyFactoryWrapper.CreateOrionSettingsServiceProxy())
            {
               return proxy.GetPrimaryOrionWebsiteAddress() +
                      "/apps/licensing/license-manager";
            }
         }
         catch (Exception e)
         {
            // Any failure is logged and replaced by a plain label, so issue creation still
            // succeeds when the service is unreachable.
            logger.Error("colud not get license manager addres: ", e);
            return "Web Console License Manager";
         }
      }
   }
}
