/*
 * Internal contract for a product's enabled features and per-element limits, with lookups for a
 * single feature or element.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common
{
    internal interface IProductInfo
    {
        List<String> EnabledFeatures { get; }
        Dictionary<string, int> ElementLimits { get; }

        bool ContainsFeature(string feature);
        int ElementLimit(string elementName);
    }
}
