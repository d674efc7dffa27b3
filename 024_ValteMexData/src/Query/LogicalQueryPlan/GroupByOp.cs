/*
 * Represents a grouping node whose grouping sets are lists of SWQL expressions, one inner list per
 * set; no aggregates are stored here. The parameterless constructor uses a shared empty list, and
 * visitors are reached through the usual pair of Accept methods.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.LogicalQueryPlan
{
    /// <summary>
    /// Groups values by one or more fields and computes aggregates for each group.
    /// </summary>
    internal class GroupByOp : Op
    {
        /// <summary>
        /// Shared by every GroupByOp built without grouping sets, so changing its contents would
        /// affect all of them.
        /// </summary>
        private static readonly List<List<SwqlExpression>> EmptyGroupingSets = new List<List<SwqlExpression>>(0);

        internal List<List<SwqlExpression>> GroupingSets { get; private set; }

        internal GroupByOp()
            : this(EmptyGroupingSets)
        {
        }

        /// <summary>
        /// The list is stored as given, with no null check or copy, so later changes by the caller
        /// show here.
        /// </summary>
        internal GroupByOp(List<List<SwqlExpression>> groupingSets)
        {
            GroupingSets = groupingSets;
        }

        [DebuggerStepThrough]
        internal override void Accept(OpVisitor visitor, Node node)
        {
            if (visitor == null)
                throw new ArgumentNullException("visitor");
            if (node == null)
                throw new ArgumentNullException("node");
            visitor.Visit(this, node);
        }

        [DebuggerStepThrough]
        internal override T Accept<T>(OpVisitorOfT<T> visitor, Node node)
        {
            if (visitor == null)
                throw new ArgumentNullException("visitor");
            if (node == null)
                throw new ArgumentNullException("node");
            return visitor.Visit(this, node);
        }
    }
}
