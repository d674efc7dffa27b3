using System.Collections.Generic;

namespace ValteMex.Orion.Feature.Client
{
    /// <summary>
    /// Provides access to the supported features.
    /// </summary>
    public interface ISupportedFeatures
    {
        /// <summary>
        /// Gets the features.
        /// </summary>
        /// <value>
        /// The features.
        /// </value>
        IEnumerable<string> Features { get; }
    }
}
