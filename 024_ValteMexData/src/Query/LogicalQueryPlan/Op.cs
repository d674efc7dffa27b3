/*
 * Base class for logical plan operators: each holds its own output list and dispatches a visitor
 * back to itself through Accept.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace ValteMex.Data.Query.LogicalQueryPlan
{
    internal abstract class Op
    {
        #region Members

        private List<VarRef> outputs = new List<VarRef>();

        #endregion

        internal List<VarRef> Outputs
        {
            get
            {
                return this.outputs;
            }
        }

        #region Public methods

        /// <summary>
        /// Here the static type is Op, so the visitor's Visit(Op) overload runs, which throws in
        /// both visitor bases; each concrete op overrides Accept to reach its typed overload.
        /// </summary>
        [DebuggerStepThrough]
        internal virtual T Accept<T>(OpVisitorOfT<T> visitor, Node node)
        {
            return visitor.Visit(this, node);
        }

        [DebuggerStepThrough]
        internal virtual void Accept(OpVisitor visitor, Node node)
        {
            visitor.Visit(this, node);
        }

        #endregion
    }
}
