/*
 * Marks a plan node that removes duplicate rows; it holds no state and only dispatches itself to
 * visitors.
 */
using System;
using System.Diagnostics;

namespace ValteMex.Data.Query.LogicalQueryPlan
{
    /// <summary>
    /// Removes duplicate values
    /// </summary>
    internal class DistinctOp : Op
    {
		internal DistinctOp()
		{
		}

		/// <summary>
		/// Both Accept overloads reject a null visitor or node, then call the visitor's DistinctOp
		/// overload (double dispatch).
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
