/*
 * Selects a computed value rather than a stored one: the constructor requires a non-null
 * expression, Name comes from the property reference's Identity, and Evaluate runs that expression
 * against the given tuple.
 */
using System;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    public class ComputedSelector : SelectorBase
    {
        private readonly PropertyRef _property;

        private readonly Expression expression;

        public ComputedSelector(PropertyRef property, Expression expression, TypeInformation type)
            : base(type)
        {
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }

            // The property is stored without a null check, and Name dereferences it when read.
            _property = property;
            this.expression = expression;
        }

        public override string Name
        {
            get { return _property.Identity; }
        }

        internal Expression Expression
        {
            get { return expression; }
        }

        /// <summary>
        /// The expression is evaluated on every call, with no caching.
        /// </summary>
        public override object Evaluate(Tuple tuple)
        {
            return expression.Evaluate(tuple);
        }
    }
}
