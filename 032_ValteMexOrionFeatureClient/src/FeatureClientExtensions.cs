/*
 * Extension methods answer whether features are enabled and filter sequences by the features their
 * items need, all built on IFeatureClient.GetFeatures with or without an explicit context.
 * Single-name checks use Contains, while multi-name checks and item filtering go through
 * IsEnabledInternal, which succeeds if any listed name is enabled. The name "None" counts as
 * enabled without fetching anything. FilterOptions flags decide whether an empty list passes and
 * what a failure yields: true or every item, false or no items, or a rethrow.
 */
namespace ValteMex.Orion.Feature.Client
{
    using Context;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    public static class FeatureClientExtensions
    {
        #region IsEnabled(feature)

        public static bool IsEnabled(this IFeatureClient client, string feature)
        {
            if (client is null) 
                throw new ArgumentNullException(nameof(client));

            // Because of the short-circuit, a "None" check never calls GetFeatures, so it succeeds
            // even when fetching the features would fail.
            return IsAlwaysEnabled(client, feature)
                   || client.GetFeatures().Contains(feature);
        }

        public static bool IsEnabled(this IFeatureClient client, FeatureContext context, string feature)
        {
            if (client is null) 
                throw new ArgumentNullException(nameof(client));

            return IsAlwaysEnabled(client, feature)
                   || client.GetFeatures(context).Contains(feature);
        }

        public static bool IsEnabled(
            this IFeatureClient client,
            IEnumerable<string> features,
            FilterOptions filterOptions = FilterOptions.Default)
        {
            if (client is null) 
                throw new ArgumentNullException(nameof(client));

            // A null sequence becomes an empty array, which then passes only with
            // TreatEmptyAsValid; the array is built once so the input is not enumerated twice.
            string[] featureArray = features?.ToArray() ?? Array.Empty<string>();

            return IsEnabledInternal(
                () => client.GetFeatures(),
                featureArray,
                filterOptions);
        }

        public static bool IsEnabled(
            this IFeatureClient client, 
            FeatureContext context,
            IEnumerable<string> features,
            FilterOptions filterOptions = FilterOptions.Default)
        {
            if (client is null) 
                throw new ArgumentNullException(nameof(client));

            string[] featureArray = features?.ToArray() ?? Array.Empty<string>();

            return IsEnabledInternal(
                () => client.GetFeatures(context),
                featureArray,
                filterOptions);
        }

        /// <summary>
        /// The feature set is passed as a delegate so it is fetched only when the empty and "None"
        /// checks both fail. Because &amp;&amp; binds tighter than ||, an empty list passes only
        /// with TreatEmptyAsValid. Example: ["None", "X"] returns true with no fetch, while ["X",
        /// "Y"] fetches the set and returns true if either name is in it.
        /// </summary>
        private static bool IsEnabledInternal(
            Func<Utils.IReadOnlySet<string>> getEnabledFeatures,
            string[] features,
            FilterOptions filterOptions)
        {
            try
            {
                return filterOptions.HasFlag(FilterOptions.TreatEmptyAsValid) && features.Length == 0
                       || features.Any(IsAlwaysEnabledInternal)
                       || getEnabledFeatures().Overlaps(features);
            }
            catch
            {
                // OnErrorReturnAll is checked first, so with both error flags set a failure
                // returns true.
                if (filterOptions.HasFlag(FilterOptions.OnErrorReturnAll))
                    return true;
                if (filterOptions.HasFlag(FilterOptions.DoNotThrow))
                    return false;

                throw;
            }
        }

        public static bool IsAlwaysEnabled(this IFeatureClient client, string feature)
        {
            if (client is null)
                throw new ArgumentNullException(nameof(client));

            return IsAlwaysEnabledInternal(feature);
        }

        /// <summary>
        /// The comparison is ordinal and case-insensitive, so "none" and "NONE" also count, and
        /// null returns false.
        /// </summary>
        private static bool IsAlwaysEnabledInternal(string feature) =>
            string.Equals(feature, "None", StringComparison.OrdinalIgnoreCase);

        #endregion

        #region FilterEnabled(enumerable)

        public static IEnumerable<T> FilterEnabled<T>(
            this IFeatureClient client,
            IEnumerable<T> items,
            FilterOptions filterOptions = FilterOptions.Default)
            where T: ISupportedFeatures
        {
            if (client is null)
                throw new ArgumentNullException(nameof(client));
            if (items is null)
                throw new ArgumentNullException(nameof(items));

            // Items are read through ISupportedFeatures.Features, and a null item is treated as
            // needing no features.
            return FilterEnabledInternal(
                () => client.GetFeatures(),
                items,
                item => item?.Features,
                filterOptions);
        }

        public static IEnumerable<T> FilterEnabled<T>(
            this IFeatureClient client,
            FeatureContext context,
            IEnumerable<T> items,
            FilterOptions filterOptions = FilterOptions.Default)
            where T: ISupportedFeatures
        {
            if (client is null)
                throw new ArgumentNullException(nameof(client));
            if (items is null)
                throw new ArgumentNullException(nameof(items));

            return FilterEnabledInternal(
                () => client.GetFeatures(context),
                items,
                item => item?.Features,
                filterOptions);
        }

        public static IEnumerable<T> FilterEnabled<T>(
            this IFeatureClient client,
            FeatureContext context,
            IEnumerable<T> items,
            Func<T, IEnumerable<string>> getSupportedFeatures,
            FilterOptions filterOptions = FilterOptions.Default)
        {
            if (client is null)
                throw new ArgumentNullException(nameof(client));
            if (items is null)
                throw new ArgumentNullException(nameof(items));

            return FilterEnabledInternal(
                () => client.GetFeatures(context),
                items,
                getSupportedFeatures,
                filterOptions);
        }

        public static IEnumerable<T> FilterEnabled<T>(
            this IFeatureClient client,
            IEnumerable<T> items,
            Func<T, IEnumerable<string>> getSupportedFeatures,
            FilterOptions filterOptions = FilterOptions.Default)
        {
            if (client is null)
                throw new ArgumentNullException(nameof(client));
            if (items is null)
                throw new ArgumentNullException(nameof(items));

            return FilterEnabledInternal(
                () => client.GetFeatures(),
                items,
                getSupportedFeatures,
                filterOptions);
        }

        private static IEnumerable<T> FilterEnabledInternal<T>(
            Func<Utils.IReadOnlySet<string>> getEnabledFeatures,
            IEnumerable<T> items,
            Func<T, IEnumerable<string>> getSupportedFeatures,
            FilterOptions filterOptions)
        {
            // The enabled set is fetched at most once per call, and only when some item reaches
            // the Overlaps check; with PublicationOnly a thrown exception is not cached.
            var enabledFeatures = new Lazy<Utils.IReadOnlySet<string>>(getEnabledFeatures, LazyThreadSafetyMode.PublicationOnly);

            // The error flags are stripped from the per-item options so any failure escapes
            // IsEnabledInternal, and the outer catch decides for the whole list instead of each
            // item deciding alone.
            var nonErrorHandlingFilterOptions = filterOptions & ~(FilterOptions.OnErrorReturnAll | FilterOptions.DoNotThrow);

            try
            {
                // ToArray forces the filtering to run inside the try; a deferred Where would run
                // after the method returned and escape the catch.
                return items
                    .Where(item => IsEnabledInternal(
                        () => enabledFeatures.Value,
                        getSupportedFeatures(item)?.ToArray() ?? Array.Empty<string>(),
                        nonErrorHandlingFilterOptions))
                    .ToArray();
            }
            catch
            {
                // OnErrorReturnAll returns the original, unfiltered items, while DoNotThrow
                // returns an empty sequence.
                if (filterOptions.HasFlag(FilterOptions.OnErrorReturnAll))
                    return items;
                if (filterOptions.HasFlag(FilterOptions.DoNotThrow))
                    return Enumerable.Empty<T>();

                throw;
            }
        }
        #endregion
    }
}
