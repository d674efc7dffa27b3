/*
 * Reduces a SWQL expression through RelationalExpressionReducer, matching properties named
 * InstanceSiteId (case-insensitive) against values that are constants or parameters, or, when
 * allowInstanceSiteIdAsValue is set, other InstanceSiteId references. The predicates are static
 * and hold no state, so Reduce only chooses which value predicate to pass along with the caller's
 * limit and collector.
 */
using System;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor
{
	internal class InstanceSiteIdExpressionReducer
	{
		private static readonly Predicate<IProperty> InstanceSiteIdPropertyMatch = p => p.Name.Equals("InstanceSiteId", StringComparison.OrdinalIgnoreCase);

		private static readonly Predicate<SwqlExpression> ConstantMatch = expression => {
			switch (expression.ExpressionKind)
			{
			case ExpressionKind.Constant:
			case ExpressionKind.Parameter:
				return true;
			case ExpressionKind.List:
				// A list counts as constant when its first element is a constant; later elements
				// are not inspected.
				return ((ExpressionListExpression)expression).Expressions[0].ExpressionKind == ExpressionKind.Constant;
			default:
				return false;
			}
		};

		private static readonly Predicate<SwqlExpression> ConstantOrInstanceSiteIdPropertyMatch = expression => {
			if (expression.ExpressionKind != ExpressionKind.Entity)
				return ConstantMatch(expression);

			PropertyRef reference = ((EntityExpression) expression).PropertyRef;
			if (reference == null) return false;
			// Any subquery property reference is accepted as a value without checking its name.
			if (reference is SubQueryPropertyRef) return true;

			IProperty property = reference.Property;
			if (property == null) return false;

			var inherited = property as InheritedProperty;
			// Inherited properties are unwrapped so the name test runs on the property they came
			// from.
			if (inherited != null) property = inherited.OriginalProperty;

			return InstanceSiteIdPropertyMatch(property);
		};

		public static SwqlExpression Reduce(SwqlExpression expression, Predicate<PropertyRef> propertyRefLimit, bool allowInstanceSiteIdAsValue = false, Action<PropertyRef> propertyCollector = null)
		{
			Predicate<SwqlExpression> valueMatch = allowInstanceSiteIdAsValue ? ConstantOrInstanceSiteIdPropertyMatch : ConstantMatch;
			return RelationalExpressionReducer.Reduce(expression, InstanceSiteIdPropertyMatch, valueMatch, propertyRefLimit, propertyCollector);
		}
	}
}
