/*
 * Keeps a per-thread stack of prefetch filter sets: ThreadInit pushes an empty set, ThreadCleanup
 * pops it, and Current returns the top set, into which filters from PrefetchFilterBuilder.Build
 * are merged with AddFilters and from which scans read them by entity with GetFilter.
 */
using System;
using System.Collections.Generic;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using BinaryExpression = ValteMex.Data.SWQL.AST.BinaryExpression;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    internal class PrefetchFilterManager
    {
        /// <summary>
        /// ThreadStatic, so every thread starts with no manager and Current throws until ThreadInit
        /// runs on that same thread.
        /// </summary>
        [ThreadStatic] private static PrefetchFilterManager stackTop;

        private readonly Dictionary<IEntityReference, PrefetchFilter> filters =
            new Dictionary<IEntityReference, PrefetchFilter>();

        private PrefetchFilterManager nextInStack;

        public static PrefetchFilterManager Current
        {
            get
            {
                PrefetchFilterManager ret = stackTop;
                if (ret == null)
                    throw new InvalidOperationException(
                        "PrefetchFilterManager not initialized for the thread. Call ThreadInit() first.");
                return ret;
            }
        }

        public static void ThreadInit()
        {
            // Nested calls push a fresh empty set; filters added to an outer set stay hidden until
            // the matching ThreadCleanup pops the inner one.
            stackTop = new PrefetchFilterManager {nextInStack = stackTop};
        }

        public static void ThreadCleanup()
        {
            PrefetchFilterManager top = stackTop;
            if (top != null)
                stackTop = top.nextInStack;
        }

        /// <summary>
        /// Null input, as returned by Build for too many prefetched tuples, is ignored; each
        /// entity's new filter is And-joined after any existing one in both forms.
        /// </summary>
        public void AddFilters(IEnumerable<KeyValuePair<IEntityReference, PrefetchFilter>> newFilters)
        {
            if (newFilters == null)
                return;

            foreach (KeyValuePair<IEntityReference, PrefetchFilter> pair in newFilters)
            {
                if (!this.filters.TryGetValue(pair.Key, out PrefetchFilter prefetchFilter))
                    this.filters[pair.Key] = prefetchFilter = new PrefetchFilter();
                prefetchFilter.QueryExpression = prefetchFilter.QueryExpression != null
                    ? new LogicalExpression(LogicalConnector.And, prefetchFilter.QueryExpression,
                        pair.Value.QueryExpression)
                    : pair.Value.QueryExpression;
                prefetchFilter.SwqlExpression = prefetchFilter.SwqlExpression != null
                    ? new BinaryExpression(ExpressionKind.And, prefetchFilter.SwqlExpression,
                        pair.Value.SwqlExpression)
                    : pair.Value.SwqlExpression;
            }
        }

        public PrefetchFilter GetFilter(IEntityReference entityRef)
        {
            return !this.filters.TryGetValue(entityRef, out PrefetchFilter filter) ? null : filter;
        }
    }
}
