/*
 * Wraps the root operator of a plan and enumerates its rows between per-thread setup and cleanup
 * of PrefetchFilterManager, which the join operators use to register prefetch filters while they
 * run.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using ValteMex.Data.SWQL;
using ValteMex.Data.Query.Expressions;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    internal class PhysicalQueryPlan : IEnumerable<IToople>
    {
        private OpBase root = null;

        internal PhysicalQueryPlan(OpBase root)
        {
            if (root == null)
                throw new ArgumentNullException(nameof(root));

            this.root = root;
        }

        public OpBase Root
        {
            get { return root; }
        }

#region IEnumerable<IToople> Members

        public IEnumerator<IToople> GetEnumerator()
        {
            // Inside an iterator, ThreadInit runs on the first MoveNext, not when GetEnumerator is
            // called. The finally block runs on completion, on an exception, or on early disposal.
            // Enumerating Root directly skips both calls.
            PrefetchFilterManager.ThreadInit();
            try
            {
                foreach (var t in root)
                    yield return t;
            }
            finally
            {
                PrefetchFilterManager.ThreadCleanup();
            }
        }

#region IEnumerable Members

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

#endregion

#endregion

    }
}
