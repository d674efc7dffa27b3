/*
 * Base for operators with one input, stored as the first child and exposed through Op; a null
 * input throws ArgumentNullException.
 */
using System;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    internal abstract class SingleInputOp : OpBase
    {
        internal SingleInputOp(OpBase op, IQueryStatisticsService statsService) : base(statsService)
        {
            if (op == null)
                throw new ArgumentNullException(nameof(op));

            Children.Add(op);
        }

        protected OpBase Op
        {
            get { return Children[0]; }
        }
    }
}
