/*
 * Builds the list of optional features offered for the current install chain. The chain's packages
 * are resolved to catalog product models, and the features those models list are gathered.
 * Features whose package is itself in the chain, or installed at that exact version, are left out,
 * and only the highest version per package name is kept. For workflows other than express and
 * advanced install, names of recorded installed features are read from the store, and hotfix
 * features without a reason to stay are dropped. Each remaining feature becomes at most one
 * FeatureDetails: features already present by name come back hidden, and the rest go through the
 * condition evaluator and the text mapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Common.Utils.Extensions;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdateEngine.Features
{
    public class FeaturesService : IFeaturesService
    {
        private readonly IInstallationConfigurator installationConfigurator;
        private readonly IFilteredCatalogPackagesProvider packagesProvider;
        private readonly IFeatureTextResourcesMapper featureTextResourcesMapper;
        private readonly IFeatureConditionEvaluator featureConditionEvaluator;
        private readonly ICurrentSetupInfo currentSetupInfo;
        private readonly IInstallationSession installationSession;
        private readonly IInstalledFeaturesStore installedFeaturesStore;
        private readonly ILogger logger;

        public FeaturesService(IInstallationConfigurator installationConfigurator, IFilteredCatalogPackagesProvider packagesProvider,
            IFeatureTextResourcesMapper featureTextResourcesMapper, IFeatureConditionEvaluator featureConditionEvaluator, ICurrentSetupInfo currentSetupInfo,
            IInstalledProductsProviderService installedProductsProviderService,
            IInstallationSession installationSession, IInstalledFeaturesStore installedFeaturesStore, ILoggerFactory loggerFactory)
        {
            Require.NotNull(installationConfigurator, nameof(installationConfigurator));
            Require.NotNull(packagesProvider, nameof(packagesProvider));
            Require.NotNull(featureTextResourcesMapper, nameof(featureTextResourcesMapper));
            Require.NotNull(featureConditionEvaluator, nameof(featureConditionEvaluator));
            Require.NotNull(currentSetupInfo, nameof(currentSetupInfo));
            Require.NotNull(installedProductsProviderService, nameof(installedProductsProviderService));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(installedFeaturesStore, nameof(installedFeaturesStore));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.installationConfigurator = installationConfigurator;
            this.packagesProvider = packagesProvider;
            this.featureTextResourcesMapper = featureTextResourcesMapper;
            this.featureConditionEvaluator = featureConditionEvaluator;
            this.currentSetupInfo = currentSetupInfo;
            this.installationSession = installationSession;
            this.installedFeaturesStore = installedFeaturesStore;
            logger = loggerFactory.Create(this);
        }

        public IEnumerable<FeatureDetails> GetFeatures()
        {
            var installChain = installationConfigurator.InstallChain;

            // A null or empty chain returns at once, so none of the catalog, store or evaluator
            // calls happen.
            if (installChain == null || !installChain.Any())
            {
                logger.Debug("GetFeatures - empty install chain");
                return Enumerable.Empty<FeatureDetails>();
            }
            return GetFeaturesFromChain(installChain);
        }

        private IEnumerable<FeatureDetails> GetFeaturesFromChain(IEnumerable<InstallChainItem> installChain)
        {
            var installChainPackages = GetInstallChainPackages(installChain);
            // Materialized because this list is enumerated by GetAllFeatures and again for every
            // feature in CanFeatureHotfixBeInstalled. A lazy sequence would repeat every catalog
            // Find each time.
            var installChainProductModels = FindProductModels(installChainPackages).ToList();

            var features = GetAllFeatures(installChainProductModels, installChainPackages);
            var installedFeatures = Array.Empty<string>();
            // Express and advanced install are treated as fresh installs, so the installed list
            // stays empty and the store never marks a feature as an upgrade.
            if (installationSession.InstallationWorkflowType != InstallationWorkflow.ExpressInstall &&
                installationSession.InstallationWorkflowType != InstallationWorkflow.AdvancedInstall)
            {
                installedFeatures = installedFeaturesStore.GetInstalledFeatures().ToArrayIfNeeded();
            }
            else
            {
                logger.Debug("GetFeaturesFromChain - empty for fresh install");
            }

            features = features.Where(feature => CanFeatureHotfixBeInstalled(installedFeatures, feature, installChainProductModels));

            // Nothing above runs until this ToList, which enumerates the grouping, filtering and
            // evaluation once and returns a concrete list.
            return features.SelectMany(feature => GetFeatureDetailsForInstallation(feature, installedFeatures)).ToList();
        }

        /// <summary>
        /// Yields zero or one item. Example: component X 1.0 is present and the chain offers
        /// feature X 2.0. X passes GetAllFeatures because the versions differ, and IsBeingUpgraded
        /// matches by name, so X 2.0 comes back hidden with no condition evaluation and no texts.
        /// </summary>
        private IEnumerable<FeatureDetails> GetFeatureDetailsForInstallation(Feature feature, string[] installedFeatures)
        {
            if (IsBeingUpgraded(feature, installedFeatures))
            {
                if (TryCreateFeatureDetails(feature, out var releaseProductInstallDetails))
                {
                    releaseProductInstallDetails.IsHidden = true;
                    yield return releaseProductInstallDetails;
                }
            }
            else
            {
                var evaluationResult = featureConditionEvaluator.Evaluate(feature);
                // A NotAllow result drops the feature. A feature missing from the catalog is also
                // dropped, since TryCreateFeatureDetails then fails.
                if (evaluationResult.Result != ConditionResult.NotAllow && TryCreateFeatureDetails(feature, out var releaseProductInstallDetails))
                {
                    // The feature is visible only on an exact Allow. Any other result that is not
                    // NotAllow keeps the feature but hides it.
                    releaseProductInstallDetails.IsHidden = evaluationResult.Result != ConditionResult.Allow;
                    releaseProductInstallDetails.Description = GetFeatureDescription(feature);
                    // When the evaluator gives no message ids, this sets ConditionMessages to
                    // null, replacing the empty list set by TryCreateFeatureDetails.
                    releaseProductInstallDetails.ConditionMessages = GetFeatureConditionMessages(evaluationResult.ConditionMessageIds)?.ToList();
                    logger.Debug($"Adding feature {feature.Package.Name}:{feature.Package.Version} isHidden:{releaseProductInstallDetails.IsHidden} result:{evaluationResult.Result}");
                    yield return releaseProductInstallDetails;
                }
            }
        }

        /// <summary>
        /// Example: chain models list features A 1.0, A 1.2 and B 2.0, none of them in the chain or
        /// installed. Grouping by package name keeps A 1.2 and B 2.0. The grouping uses the exact
        /// name string, so names that differ only in case form separate groups.
        /// </summary>
        private IEnumerable<Feature> GetAllFeatures(IEnumerable<ProductModel> installChainProductModels, ICollection<PackageReference> installChainPackages)
        {
            return installChainProductModels
                .SelectMany(p => p.Features)
                .Where(x => IsIndependentFeature(installChainPackages, x) && !IsInstalled(x))
                .GroupBy(x => x.Package.Name)
                .Select(g => g.MaxBy(x => x.Package.Version));
        }

        /// <summary>
        /// Matches name and version exactly, unlike IsBeingUpgraded, which matches the name alone.
        /// </summary>
        private bool IsInstalled(Feature feature)
        {
            return currentSetupInfo.Components.Any(component => component.IsEqual(feature.Package.Name, feature.Package.Version));
        }

        private bool IsBeingUpgraded(Feature feature, string[] installedFeatures)
        {
            // Names from the store are compared ignoring case. Components are matched through
            // IsEqual with the name only, so any installed version counts.
            return installedFeatures.Contains(feature.Package.Name, StringComparer.InvariantCultureIgnoreCase) ||
                   currentSetupInfo.Components.Any(component => component.IsEqual(feature.Package.Name));
        }

        private static bool IsIndependentFeature(ICollection<PackageReference> installChainPackages, Feature feature)
        {
            // The set built by GetInstallChainPackages uses PackageReferenceComparer, and calling
            // Contains through ICollection still runs the HashSet's lookup with that comparer.
            return !installChainPackages.Contains(feature.Package);
        }

        /// <summary>
        /// Checks in this order. An exactly installed feature passes. A package missing from the
        /// catalog is logged and fails. A non-hotfix passes. A hotfix passes only if its name is
        /// among the recorded installed features, or among the features of a chain model that is a
        /// product.
        /// </summary>
        private bool CanFeatureHotfixBeInstalled(string[] installedFeatures, Feature feature, IEnumerable<ProductModel> products)
        {
            if (IsInstalled(feature))
            {
                return true;
            }

            var productModel = packagesProvider.Find(feature.Package);

            if (productModel == null)
            {
                logger.Info($"Feature package {feature.Package.Name}:{feature.Package.Version} could not be found in product catalog. It cannot be installed.");
                return false;
            }

            if (!productModel.IsHotfix())
            {
                return true;
            }

            // Unlike IsBeingUpgraded, this name check uses the default case-sensitive comparison.
            if (installedFeatures.Contains(feature.Package.Name))
            {
                return true;
            }

            if (products.Where(p => p.IsProduct() && p.Features.Any()).SelectMany(p => p.Features).Any(f => f.Package.Name == feature.Package.Name))
            {
                return true;
            }

            return false;
        }

        private string GetFeatureDescription(Feature feature)
        {
            // The mapped text serves as a format string, with the package name as {0} and the
            // version as {1}. An unmapped name gives an empty description. A text with stray
            // braces that do not form a valid placeholder makes string.Format throw
            // FormatException.
            return string.Format(featureTextResourcesMapper.GetFeatureDescriptionMessage(feature.Package.Name), feature.Package.Name, feature.Package.Version);
        }

        private IEnumerable<string> GetFeatureConditionMessages(IEnumerable<string> conditionMessageIds)
        {
            // Null is passed through, so the caller's null-conditional ToList leaves
            // ConditionMessages null.
            if (conditionMessageIds == null)
            {
                return null;
            }

            // Evaluated lazily. Ids without a mapping become empty strings rather than being
            // dropped.
            return conditionMessageIds.Select(messageId => featureTextResourcesMapper.GetConditionMessage(messageId));
        }

        private static HashSet<PackageReference> GetInstallChainPackages(IEnumerable<InstallChainItem> installChain)
        {
            // References that PackageReferenceComparer judges equal collapse into one entry.
            return installChain.ToPackageReferences().ToHashSet(PackageReferenceComparer.Instance);
        }

        private IEnumerable<ProductModel> FindProductModels(IEnumerable<PackageReference> packageReferences)
        {
            // Find can return null for packages missing from the catalog, so those are left
            // out of the resulting sequence.
            return packageReferences.Select(x => packagesProvider.Find(x)).Where(x => x != null);
        }

        /// <summary>
        /// Looks the package up in the catalog again and fills the details from the catalog model,
        /// not from the feature. IsHidden starts true and IsSelected null, and callers overwrite
        /// the fields they need.
        /// </summary>
        private bool TryCreateFeatureDetails(Feature feature, out FeatureDetails featureDetails)
        {
            var productModel = packagesProvider.Find(feature.Package);

            if (productModel == null)
            {
                featureDetails = null;

                return false;
            }

            featureDetails = new FeatureDetails
            {
                Id = productModel.Id,
                Version = productModel.Version,
                DisplayVersion = productModel.DisplayVersion,
                Description = string.Empty,
                Name = productModel.Name,
                IsSelected = null,
                IsHidden = true,
                ConditionMessages = new List<string>()
            };

            return true;
        }
    }
}
