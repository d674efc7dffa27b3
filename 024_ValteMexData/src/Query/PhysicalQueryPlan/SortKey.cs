/*
 * Immutable sort key pairing a non-null expression with a direction; the comparer reads Ascending
 * to flip the comparison sign.
 */
using System;
using ValteMex.Data.Query.Expressions;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    public class SortKey
    {
        private readonly bool ascending;
        private readonly Expression expression;

        internal SortKey(Expression expression, bool ascending)
        {
            // Rejected here so comparers can evaluate the expression without null checks.
            if (expression == null)
                throw new ArgumentNullException(nameof(expression));

            this.expression = expression;
            this.ascending = ascending;
        }

        internal Expression Expression
        {
            get { return expression; }
        }

        internal bool Ascending
        {
            get { return ascending; }
        }
    }
}
