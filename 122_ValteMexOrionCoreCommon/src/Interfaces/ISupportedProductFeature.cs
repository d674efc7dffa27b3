/*
 * Describes a named feature for a target product, with free-form data keyed by string.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Interfaces
{
    public interface ISupportedProductFeature
    {
        string TargetProductName { get; }
        string FeatureName { get; }
        IDictionary<string, object> FeatureData { get; }
    }
}
