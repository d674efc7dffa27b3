/*
 * Narrows a sequence of feature names to those allowed for a given context, using a
 * context-to-feature-set map that the injected loader builds on first use. An empty map, or a
 * context with no entry, lets the input through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ValteMex.Orion.Feature.Client.Context;
using ValteMex.Orion.Feature.Client.Utils;

namespace ValteMex.Orion.Feature.Client.Filtering
{
    internal class FeatureFilter : IFeatureFilter
    {
	    public FeatureFilter(IFeatureFilterLoader featureFilterLoader)
        {
            // PublicationOnly lets concurrent first callers each run the loader, keeping the first
            // result.
            _contextToFeatureMapLazy = new Lazy<Dictionary<FeatureContext, IReadOnlySet<string>>>(featureFilterLoader.LoadMapping,  LazyThreadSafetyMode.PublicationOnly);
        }

        public bool IsActive => _contextToFeatureMapLazy.Value.Count > 0;

        public IEnumerable<string> Filter(FeatureContext context, IEnumerable<string> input)
        {
            if (!IsActive)
            {
                return input;
            }

            var map = _contextToFeatureMapLazy.Value;
            // The lookup ignores user-name case, since FeatureContext equality does.
            if (!map.TryGetValue(context, out var allowedFeatures))
            {
                return input;
            }

            // Distinct removes duplicates from the output. Matching uses the set's comparer,
            // which ignores case.
            return input.Where(allowedFeatures.Contains).Distinct();
        }

        private readonly Lazy<Dictionary<FeatureContext, IReadOnlySet<string>>> _contextToFeatureMapLazy;
    }
}
