using ValteMex.Orion.Feature.Client.Context;
using System.Collections.Generic;

namespace ValteMex.Orion.Feature.Client.Filtering
{
    /// <summary>
    /// A filter is consulted only while IsActive is true.
    /// </summary>
    internal interface IFeatureFilter
    {
        /// <summary>
        /// Determines whether this feature filter is active - able to filter correctly.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this feature filter is active; otherwise, <c>false</c>.
        /// </value>
        bool IsActive { get; }

        /// <summary>
        /// Filters the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="input">The feature keys.</param>
        /// <returns>Filtered features for the <paramref name="context"/></returns>
        IEnumerable<string> Filter(FeatureContext context, IEnumerable<string> input);
    }
}
