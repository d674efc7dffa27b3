/*
 * Declares loading of a map from each feature context to a read-only set of feature names.
 */
using ValteMex.Orion.Feature.Client.Context;
using ValteMex.Orion.Feature.Client.Utils;
using System.Collections.Generic;

namespace ValteMex.Orion.Feature.Client.Filtering
{
    internal interface IFeatureFilterLoader
    {
        Dictionary<FeatureContext, IReadOnlySet<string>> LoadMapping();
    }
}
