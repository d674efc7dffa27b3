/*
 * Gives pools a deterministic order for sorting: first by ServerType enum order, then by
 * DisplayName using ordinal comparison that ignores case, then by Id as the final tie-breaker.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Licensing
{
    public class OrionPoolStableComparer :
        IComparer<OrionPool>
    {
        /// <summary>
        /// Null arguments throw rather than sorting first. For example, two MainPoller pools named
        /// "alpha" and "Beta" sort with alpha first, because case is ignored.
        /// </summary>
        public int Compare(OrionPool x, OrionPool y)
        {
            if (x == null)
            {
                throw new ArgumentNullException("x");
            }

            if (y == null)
            {
                throw new ArgumentNullException("y");
            }

            var result =
                x.ServerType.CompareTo(y.ServerType);

            if (result != 0)
            {
                return result;
            }

            result =
                StringComparer.OrdinalIgnoreCase.Compare(x.DisplayName, y.DisplayName);

            if (result != 0)
            {
                return result;
            }

            return
                x.Id.CompareTo(y.Id);
        }
    }
}
