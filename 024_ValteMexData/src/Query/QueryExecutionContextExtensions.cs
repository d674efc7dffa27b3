/*
 * Adds helpers to any IQueryExecutionContext that read and write typed entries in its Items
 * dictionary and reach its cancellation support. Granularity lives under its own key and defaults
 * to one tick. Both statistics getters read the same "STATISTICSCONTEXT" entry, cast to different
 * interfaces. The cancel helpers do nothing when the context does not implement
 * IQueryExecutionContextCancel.
 */
using System;
using ValteMex.Data.Query.Expressions;

namespace ValteMex.Data.Query
{
    public static class QueryExecutionContextExtensions
    {
        const string GranularityKey = "WithGranularityValue";

        public static bool HasGranularity(this IQueryExecutionContext context)
        {
            return context.Items.ContainsKey(GranularityKey);
        }

        public static TimeSpan Granularity(this IQueryExecutionContext context)
        {
            // With no stored value the granularity is one tick, the smallest TimeSpan step, so
            // callers always get a positive span.
            if (!context.Items.ContainsKey(GranularityKey)) { return TimeSpan.FromTicks(1); }
            // Unboxing cast: a stored value that is not a TimeSpan throws InvalidCastException.
            return (TimeSpan)context.Items[GranularityKey];
        }

        public static IQueryExecutionContext SetGranularity(this IQueryExecutionContext context, TimeSpan granularity)
        {
            context.Items[GranularityKey] = granularity;
            return context;
        }

        public static IQueryExecutionContextStatistics GetStatisticsServiceContext(this IQueryExecutionContext context)
        {
            // Both getters cast the same entry, so an object implementing only one of the two
            // interfaces makes the other getter throw rather than return null.
            return context.GetItemValueOrNull<IQueryExecutionContextStatistics>("STATISTICSCONTEXT");
        }

        public static IQueryStatisticsContext GetStatisticsContext(this IQueryExecutionContext context)
        {
            return context.GetItemValueOrNull<IQueryStatisticsContext>("STATISTICSCONTEXT");
        }

        public static T GetItemValueOrNull<T>(this IQueryExecutionContext context, string key) where T : class
        {
            // Null comes back only for a missing key or a stored null; a stored value of another
            // type still throws on the cast.
            return context.GetItemValue(key, default(T));
        }

        public static T GetItemValue<T>(this IQueryExecutionContext context, string key, T defaultValue)
        {
            object item;
            if (!context.Items.TryGetValue(key, out item))
            {
                return defaultValue;
            }

            return (T)item;
        }

        /// <summary>
        /// The factory runs only when the key is missing, so a costly default is not built on a
        /// hit.
        /// </summary>
        public static T GetItemValue<T>(this IQueryExecutionContext context, string key, Func<T> defaultValue)
        {
            object item;
            if (!context.Items.TryGetValue(key, out item))
            {
                return defaultValue();
            }

            return (T)item;
        }

        public static T GetItemValueOrSet<T>(this IQueryExecutionContext context, string key, Func<T> defaultValue)
        {
            object item;
            if (!context.Items.TryGetValue(key, out item))
            {
                // The lookup and the store are separate steps, so two threads missing at once can
                // each run the factory; each returns the value it stored, and the later store
                // stays in Items.
                item = context.Items[key] = defaultValue();
            }

            return (T)item;
        }

        public static IQueryExecutionContextCancel CancelSupport(this IQueryExecutionContext context)
        {
            return context as IQueryExecutionContextCancel;
        }

        /// <summary>
        /// Returns null instead of a registration when the context has no cancel support, so
        /// callers must check HasValue before disposing the registration.
        /// </summary>
        public static System.Threading.CancellationTokenRegistration? RegisterCancelCallback(
            this IQueryExecutionContext context, Action callback)
        {
            var cancelSopport = context.CancelSupport();
            if (cancelSopport == null)
            {
                return null;
            }
            return cancelSopport.CancelToken.Register(callback);
        }

        public static void ThrowIfCancellationRequested(this IQueryExecutionContext context)
        {
            var cancelSopport = context.CancelSupport();
            if (cancelSopport == null)
            {
                return;
            }
            // Throws OperationCanceledException once the context's token is cancelled; contexts
            // without cancel support never throw here.
            cancelSopport.CancelToken.ThrowIfCancellationRequested();
        }

        public static void CancelQuery(this IQueryExecutionContext context)
        {
            var cancelSopport = context.CancelSupport();
            if (cancelSopport == null)
            {
                return;
            }
            cancelSopport.Cancel();
        }
    }
}
