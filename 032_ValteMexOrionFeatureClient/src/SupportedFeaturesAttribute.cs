/*
 * Marks a class with the feature names it needs; a null argument array becomes an empty sequence,
 * so Features is never null.
 */
namespace ValteMex.Orion.Feature.Client
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [AttributeUsage(AttributeTargets.Class)]
    public class SupportedFeaturesAttribute : Attribute, ISupportedFeatures
    {
        public SupportedFeaturesAttribute(params string[] features)
        {
            Features = features ?? Enumerable.Empty<string>();
        }

        public IEnumerable<string> Features { get; }
    }
}
