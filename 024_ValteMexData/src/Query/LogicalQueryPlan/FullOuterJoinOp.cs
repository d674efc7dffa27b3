/*
 * Represents a join node that keeps unmatched rows from both inputs; the join condition is held
 * and checked by the base join type, and this class only adds visitor dispatch.
 */
using System;
using System.Diagnostics;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.LogicalQueryPlan
{
    /// <summary>
    /// Combines two relations using a left and right outer join
    /// </summary>
	internal class FullOuterJoinOp : JoinOp
    {
        internal FullOuterJoinOp(SwqlExpression condition)
            : base(condition)
		{
		}

        /// <summary>
        /// Null arguments are rejected, then the visitor's FullOuterJoinOp overload handles the
        /// node; the generic overload returns that visitor's result.
        /// </summary>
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
