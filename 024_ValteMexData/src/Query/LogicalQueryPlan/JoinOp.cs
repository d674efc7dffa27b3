/*
 * Shared base for the join operators, holding the join condition as an SWQL expression.
 */
using System;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.LogicalQueryPlan
{
    /// <summary>
    /// An abstract base class for all the joins
    /// </summary>
	internal abstract class JoinOp : Op
	{
        private SwqlExpression condition;

        protected JoinOp(SwqlExpression condition)
		{
            // A condition is required at construction, though the setter later accepts any value,
            // null included.
            if (condition == null)
                throw new ArgumentNullException("condition");

            this.condition = condition;
        }

        internal SwqlExpression Condition
        {
            get { return condition; }
            set { condition = value; }
        }
    }
}
