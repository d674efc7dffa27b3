using System;
using System.Linq;
using ValteMex.Orion.Feature.Client.Caching;
using ValteMex.Orion.Feature.Client.Context;
using ValteMex.Orion.Feature.Client.Filtering;
using ValteMex.Orion.Feature.Client.Notifier;
using ValteMex.Orion.Feature.Client.Service;
using ValteMex.Orion.Feature.Client.Utils;

#nullable enable

namespace ValteMex.Orion.Feature.Client
{
    /// <summary>
    /// Flags may be combined, such as DoNotThrow with TreatEmptyAsValid; Default means none are
    /// set.
    /// </summary>
    [Flags]
    public enum FilterOptions
    {
        /// <summary>
        /// Expected <b>[DEFAULT]</b> filter option behaviour.
        /// </summary>
        Default = 0,

        /// <summary>
        /// If the filtering result or filtering interval configuration is empty, returns all possible values instead, rendering this filter transparent.
        /// </summary>
        TreatEmptyAsValid = 1 << 0,

        /// <summary>
        /// Prevents filtering from using throw in case of any rule violation, so that it does not break at run time, if possibly can do.
        /// </summary>
        DoNotThrow = 1 << 1,

        /// <summary>
        /// If the filtering result is empty, returns all possible values instead, rendering this filter transparent. Configuration is not going to be validated.
        /// </summary>
        OnErrorReturnAll = 1 << 2
    }

    /// <summary>
    /// Provides access to determine features.
    /// </summary>
    public interface IFeatureClient
    {
        /// <summary>
        /// Gets the features using the current context.
        /// </summary>
        /// <returns>The enumerable of <i>legal</i> features for the context.</returns>
        IReadOnlySet<string> GetFeatures();

        /// <summary>
        /// Gets the features using the specified <paramref name="context" />.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>The enumerable of <i>legal</i> features for given context</returns>
        IReadOnlySet<string> GetFeatures(FeatureContext context);
    }

    /// <summary>
    /// Provides settings for the <see cref="FeatureClient"/>.
    /// </summary>
    public interface IFeatureClientSettings
    {
        /// <summary>
        /// Gets the the default features cache expiration.
        /// </summary>
        TimeSpan DefaultCacheExpiration { get; set; }
    }

    /// <summary>
    /// Provides non-blocking access to the features.
    /// </summary>
    public interface INonBlockingFeatureClient : IDisposable
    {
        /// <summary>
        /// Gets the value indicating whether the <see cref="FeatureClient"/> has properly determined list of feature, otherwise the current
        /// thread would be locked due to necessity to obtain them (at first need).
        /// </summary>
        bool TryGetFeatures(out IReadOnlySet<string>? features);
    }
}
