/*
 * Plan operator whose outputs are the given variable references; PassThroughQueryPlanGenerator
 * uses it as the root of a passthrough plan, one reference per select column.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.LogicalQueryPlan
{   
    internal class ProjectionOp : Op
    {          
        #region Constructors
                
        internal ProjectionOp(List<VarRef> outputs)
        {
            ArgumentCheck.NotNull(outputs, "outputs");            
            // AddRange copies the entries into the op's own list, so later changes to the caller's
            // list do not reach the op; the VarRef objects themselves are shared.
            this.Outputs.AddRange(outputs);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Overrides route visitors to their ProjectionOp overloads; a null visitor or node throws
        /// first.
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
