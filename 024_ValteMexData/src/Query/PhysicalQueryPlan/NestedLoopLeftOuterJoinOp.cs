/*
 * Base for nested loop left outer joins. It validates its arguments, stores the condition and
 * builds the combined output layout, and leaves enumeration to subclasses. The layout lists left
 * fields first, then right fields with ordinals shifted by the left field count.
 */
using System;
using System.Collections.Generic;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    internal abstract class NestedLoopLeftOuterJoinOp : OpBase
    {
        /// <summary>
        /// Readable by subclasses and, being internal, by PhysicalQueryPlanDumper, which writes it
        /// as the filter attribute.
        /// </summary>
        protected internal Expression Condition { get; }

        protected NestedLoopLeftOuterJoinOp(IList<OpBase> inputs, Expression condition, IQueryStatisticsService statisticsService) : base(statisticsService)
        {
            if (inputs == null)
            {
                throw new ArgumentNullException(nameof(inputs));
            }

            if (condition == null)
            {
                throw new ArgumentNullException(nameof(condition));
            }

            if (statisticsService == null)
            {
                throw new ArgumentNullException(nameof(statisticsService));
            }

            foreach (var input in inputs)
            {
                Children.Add(input);
            }

            Condition = condition;

            // Children[0] and Children[1] are read directly, so inputs must contain at least two
            // operators, left first.
            var fieldMetadata = new FieldMetadata[Children[0].ToopleMetadata.Fields.Count + Children[1].ToopleMetadata.Fields.Count];
            Children[0].ToopleMetadata.Fields.CopyTo(fieldMetadata, 0);
            var ordinalIndex = Children[0].ToopleMetadata.Fields.Count;
            for (int i = 0; i < Children[1].ToopleMetadata.Fields.Count; i++)
            {
                fieldMetadata[ordinalIndex + i] = new FieldMetadata(ordinalIndex + i, Children[1].ToopleMetadata.Fields[i].Name, Children[1].ToopleMetadata.Fields[i].FieldType);
            }

            ToopleMetadata = new ToopleMetadata(fieldMetadata);
        }

        internal override ToopleMetadata ToopleMetadata { get; }
    }
}
