/*
 * Retargets package requirements in a catalog onto custom packages and passes pre-release stages
 * upward. Starting from every product, bundle and hotfix, it walks requirements and features depth
 * first, keeping the chain of models being visited on a stack. A requirement whose catalog entry
 * exists and does not allow automatic update is left alone; otherwise a same-named custom package
 * may replace its version in place. Beta or Preview stages of requirements are copied onto
 * ancestors whose stage is higher. A set of visited references, shared across the whole run, keeps
 * each requirement from being expanded twice.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.DataProviders
{
    public class ProductCatalogRequirementsInjector : IProductCatalogRequirementsInjector
    {
        public void ReplaceRequirements(IProductCatalogQueryProvider catalogQueryProvider, IReadOnlyCollection<ProductModel> customPackages)
        {
            // With no custom packages there is nothing to retarget, so the catalog is not walked
            // at all.
            if (!customPackages.Any())
            {
                return;
            }

            // Shared across all top-level products, so a requirement expanded under one product is
            // not expanded again under another; the comparer decides what counts as the same
            // reference.
            HashSet<PackageReference> visitedRequirements = new HashSet<PackageReference>(new PackageReferenceComparer());
            foreach (ProductModel product in catalogQueryProvider.Find(p => p.Type.IsProductOrBundle() || p.IsHotfix()))
            {
                // Each top-level product starts with a fresh ancestor stack, so stages bubble up
                // only within its own chain.
                ApplyRequirements(product, customPackages, catalogQueryProvider, new Stack<ProductModel>(), visitedRequirements);
            }
        }

        private void ApplyRequirements(ProductModel model,
            IReadOnlyCollection<ProductModel> customPackages,
            IProductCatalogQueryProvider catalogQueryProvider,
            Stack<ProductModel> ancestors,
            HashSet<PackageReference> visitedRequirements)
        {
            List<PackageReference> requirements = model.GetRequirementsAndFeatures().ToList();
            if (requirements.IsNullOrEmpty())
            {
                return;
            }

            // Pushed only when the model has requirements, so the Pop at the end always balances
            // this push.
            ancestors.Push(model);
            foreach (PackageReference requirementToBeChanged in requirements)
            {
                // A null result means the reference is not in the catalog, and such references
                // still go on to the custom package check.
                var requirement = catalogQueryProvider.Find(requirementToBeChanged.Name, requirementToBeChanged.Version);
                // Catalog entries that do not allow automatic update keep their current version.
                if (requirement != null && !requirement.IsAutomaticUpdateAvailable)
                {
                    continue;
                }

                ProductModel customPackage = GetRequirementToApply(customPackages, requirementToBeChanged);

                // A hotfix's reference to its own base id is never retargeted, so it keeps
                // pointing at the release it patches.
                if (customPackage != null && !IsHotfixSelfRequirement(requirementToBeChanged, model))
                {
                    // The reference takes the custom version before the catalog is queried again,
                    // so the lookup below finds the custom package's catalog entry if one exists.
                    requirementToBeChanged.Version = customPackage.Version;
                    // The custom package's stage is bubbled even when the new version is not in
                    // the catalog.
                    BubbleStage(ancestors, customPackage.Stage);

                    requirement = catalogQueryProvider.Find(requirementToBeChanged.Name, requirementToBeChanged.Version);
                }

                if (requirement != null)
                {
                    // Add returns false for a reference already seen. In that case the subtree is
                    // not walked again, and only that requirement's current stage is bubbled up
                    // this chain.
                    if (visitedRequirements.Add(requirementToBeChanged))
                    {
                        ApplyRequirements(requirement, customPackages, catalogQueryProvider, ancestors, visitedRequirements);
                    }
                    else
                    {
                        BubbleStage(ancestors, requirement.Stage);
                    }
                }
            }

            ancestors.Pop();
        }

        private static ProductModel GetRequirementToApply(IReadOnlyCollection<ProductModel> customPackages, PackageReference requirementToBeChanged)
        {
            // For example, custom versions 3.0, 1.0 and 2.0 sort to 1.0, 2.0, 3.0. A requirement
            // on 1.5 picks 2.0, and a requirement on 4.0 has no version at or above it, so it
            // takes the highest, 3.0. With no same-named package, the result is null.
            List<ProductModel> sameCustomPackages = customPackages.Where(x => x.IsEqual(requirementToBeChanged.Name))
                .OrderBy(x => x.Version)
                .ToList();

            return sameCustomPackages.FirstOrDefault(possibleRequirement => requirementToBeChanged.Version <= possibleRequirement.Version)
                   ?? sameCustomPackages.LastOrDefault();
        }

        private static bool IsHotfixSelfRequirement(PackageReference requirement, ProductModel model)
        {
            return requirement.IsEqual(model.Id) && model.IsHotfix();
        }

        private static void BubbleStage(Stack<ProductModel> ancestors, ProductStage requirementStage)
        {
            // Only ancestors whose stage is higher are lowered, and a requirement stage other than
            // Beta or Preview changes nothing.
            ancestors.Where(ancestor => IsRequirementStageLowerThanAncestor(requirementStage, ancestor.Stage))
                .ForEach(productModel => productModel.Stage = requirementStage);
        }

        private static bool IsRequirementStageLowerThanAncestor(ProductStage requirement, ProductStage ancestor)
        {
            // Only Beta and Preview spread upward, and the comparison follows the enum's declared
            // order.
            return (requirement == ProductStage.Beta || requirement == ProductStage.Preview) && requirement < ancestor;
        }
    }
}
