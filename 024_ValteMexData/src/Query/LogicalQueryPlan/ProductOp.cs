/*
 * Plan operator with no data of its own beyond the base output list; its Accept overrides let
 * visitors reach their ProductOp overloads, which the base Accept would resolve to Visit(Op) and
 * throw.
 */
using System;
using System.Diagnostics;

namespace ValteMex.Data.Query.LogicalQueryPlan
{
    internal class ProductOp : Op
    {
        #region Public methods

        /// <summary>
        /// A null visitor or node throws ArgumentNullException before dispatch.
        /// </summary>
        [DebuggerStepThrough]
        internal override void Accept(OpVisitor visitor, Node node)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }

            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            visitor.Visit(this, node);
        }

        [DebuggerStepThrough]
        internal override T Accept<T>(OpVisitorOfT<T> visitor, Node node)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }

            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            return visitor.Visit(this, node);
        }

        #endregion
    }
}
