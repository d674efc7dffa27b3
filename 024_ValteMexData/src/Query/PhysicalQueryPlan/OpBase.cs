/*
 * Common base for plan operators: each operator is an enumerable of rows with fixed output
 * metadata and a list of child operators. Enumeration goes through GetEnumerator. It wraps the
 * subclass's GetEnumeratorInternal in a QueryStatisticsEnumerator, labelled with the runtime class
 * name, whenever the statistics service returns a context, and returns the bare enumerator
 * otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    internal abstract class OpBase : IEnumerable<IToople>
    {
        internal abstract ToopleMetadata ToopleMetadata { get; }
        private readonly List<OpBase> children = new List<OpBase>();

        protected OpBase(IQueryStatisticsService statisticsService)
        {
            StatisticsService = statisticsService ?? throw new ArgumentNullException(nameof(statisticsService));
        }

        // subqueries to which access is needed (eg top percent)
        internal IList<OpBase> Children
        {
            // Returns the live list, not a copy; derived operator constructors add their inputs to
            // it.
            get
            {
                return this.children;
            }
        }

        public IQueryStatisticsService StatisticsService { get; }

        internal abstract IEnumerator<IToople> GetEnumeratorInternal();

        private IEnumerator<IToople> GetStatisticsEnumerator()
        {
            var queryExecutionContextStatistics = StatisticsService.GetStatisticsContext();
            if (queryExecutionContextStatistics == null)
            {
                return null;
            }

            // GetEnumeratorInternal is called afresh on every enumeration, so each pass reruns the
            // operator; for the iterator-based joins, that means buffering their children again.
            return new QueryStatisticsEnumerator(GetType().Name, GetEnumeratorInternal(), queryExecutionContextStatistics);
        }

        #region IEnumerable<IToople> Members

        public IEnumerator<IToople> GetEnumerator()
        {
            return GetStatisticsEnumerator() ?? GetEnumeratorInternal();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
