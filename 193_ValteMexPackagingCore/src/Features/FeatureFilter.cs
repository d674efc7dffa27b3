using System.Collections.Generic;
using System.Linq;
using ValteMex.Packaging.Contract;

namespace ValteMex.Packaging.Core.Features
{
    /// <summary>
    /// Filters package specs by the features enabled for a run.
    /// </summary>
    public static class FeatureFilter
    {
        /// <summary>
        /// Keeps the specs that name no feature and those whose feature is enabled.
        /// </summary>
        public static IEnumerable<T> WhereEnabledFeature<T>(this IEnumerable<T> specs, IEnumerable<FeatureName> enabledFeatures) where T : IPackageSpec
        {
            var enabled = enabledFeatures.ToArray();
            return specs.Where(spec => spec.Feature.IsNone || enabled.Contains(spec.Feature.Value));
        }
    }
}
