/*
 * Picks out ToLocal and ToUtc calls that meet a narrow shape test and passes each one found under
 * the given expression to a caller-supplied action. The search goes through FunctionCallVisitor,
 * and the action sees only calls that ShouldBeReplaced accepts.
 */
using System;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor
{
	internal class DateTimeFunctionPushdownSupport
	{
		public static void FindDateTimeFunctions(SwqlExpression swqlExpression, Action<FunctionCallExpression> action)
		{
			FunctionCallVisitor.Find(expression =>
			{
				if (ShouldBeReplaced(expression))
				{
					action(expression);
				}
			}, swqlExpression, false);
		}

		public static bool ShouldBeReplaced(FunctionCallExpression expression)
		{
			if (!expression.FunctionName.Equals("ToLocal", StringComparison.OrdinalIgnoreCase) &&
				!expression.FunctionName.Equals("ToUtc", StringComparison.OrdinalIgnoreCase))
			{
				return false;
			}
			if (expression.Parameters.Count != 1)
			{
				return false;
			}
			if (expression.Parameters[0].ExpressionKind != ExpressionKind.Entity)
			{
				return false;
			}
			var propertyRef = ((EntityExpression)expression.Parameters[0]).PropertyRef;
			// Both tests must pass: the column must be a conceptual property, and its parent
			// entity type must have at least one derived type.
			if (propertyRef.Kind == PropertyRefKind.ConceptualProperty && propertyRef.Parent.Entity.GetDerivedTypes().Length>0)
			{
				return true;
			}
			return false;
		}
	}
}
