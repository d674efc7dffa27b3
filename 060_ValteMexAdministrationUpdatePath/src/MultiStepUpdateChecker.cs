/*
 * Decides whether a set of packages needs more than one update step by grouping entries that share
 * an Id, case-insensitively. Ids that appear only once are ignored. Each repeated Id is sorted by
 * version and accepted only as an exact pair of a base package followed by its own hotfix. An
 * empty input yields false.
 */
using System.Collections.Generic;
using System.Linq;

using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.UpdatePathResolver
{
    public class MultiStepUpdateChecker : IMultiStepUpdateChecker
    {
        public bool HasMultiStepUpdate(IEnumerable<ProductModel> packages)
        {
            foreach (var index in GetListsWithSameId(packages))
            {
                // For example, three entries with one Id, or a component paired with a product
                // hotfix, return true at once.
                if (index.Count != 2 || !IsPackageWithHotfix(index[0], index[1]))
                {
                    return true;
                }
            }
            return false;
        }

        private static IEnumerable<List<ProductModel>> GetListsWithSameId(IEnumerable<ProductModel> packages)
        {
            // ToUpperInvariant makes "abc" and "ABC" one group.
            return packages.GroupBy(x => x.Id.ToUpperInvariant())
                .Where(g => g.Count() > 1)
                .Select(g => g.OrderBy(x => x.Version).ToList());
        }

        /// <summary>
        /// The lower version must be the base and the higher the hotfix, of the matching kind.
        /// </summary>
        private static bool IsPackageWithHotfix(ProductModel package, ProductModel update) =>
            IsProductWithHotfix(package, update) || IsComponentWithHotfix(package, update);

        private static bool IsProductWithHotfix(ProductModel package, ProductModel update) =>
            package.Type.IsProduct() && update.IsProductHotfix();

        private static bool IsComponentWithHotfix(ProductModel package, ProductModel update) =>
            package.Type.IsComponent() && update.IsComponentHotfix();
    }
}
