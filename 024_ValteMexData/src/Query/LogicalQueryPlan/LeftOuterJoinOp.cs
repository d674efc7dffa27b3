/*
 * Represents a join node that keeps every left-input row even without a match; the pushdown
 * optimizer treats this kind specially and lets filters move only toward its left input.
 */
using System;
using System.Diagnostics;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.LogicalQueryPlan
{
    /// <summary>
    /// Combines two relations using a left outer join
    /// </summary>
	internal class LeftOuterJoinOp : JoinOp
	{
		internal LeftOuterJoinOp(SwqlExpression condition)
			: base(condition)
		{
		}

        /// <summary>
        /// A null visitor or node throws; otherwise dispatch goes to the visitor's LeftOuterJoinOp
        /// overload.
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
