/*
 * Splits a SWQL expression into the part that depends only on one entity alias and the part that
 * does not, returning both halves as an ExclusiveExpressionResult. GetExclusiveExpression builds a
 * visitor holding the alias, the optional entity and subquery filters and the null-test switch,
 * and every recursive visit goes back through it with the same settings. Entities with that alias,
 * constants, parameters and uncorrelated subqueries count as exclusive. Parents combine their
 * children's results, so that only AND can split its operands, while other operators, functions
 * and lists are exclusive only when nothing below them is left over.
 */
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;
using ValteMex.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Data.Query.Processor
{
	internal class ExclusiveExpressionResult
	{
		// The subtree rooted at 'exclusive' vs. the remaining subtree which this expression is exclusive to vs. version.
		// Both expressions can be null if the expressions is not exclusive to anything.
		public readonly SwqlExpression Exclusive;

		/// <summary>
		/// A null Remaining tells the parent visits that nothing in the subtree was left over,
		/// which is the test they use to take a whole binary, function or list element as
		/// exclusive.
		/// </summary>
		public readonly SwqlExpression Remaining;

		public ExclusiveExpressionResult(SwqlExpression exclusive, SwqlExpression remaining)
		{
			Exclusive = exclusive;
			Remaining = remaining;
		}
	}

	internal class ExclusiveExpressionFinder : DefaultSwqlExpressionVisitorOfT<ExclusiveExpressionResult>
	{
		static readonly Log log = new Log();

		readonly string entityAlias;
		readonly PreProcessorState state;
		readonly Predicate<EntityExpression> isEntityAllowed;
		readonly Predicate<SelectStatement> isSubqueryAllowed;
		/// <summary>
		/// Enables IS NULL / IS NOT NULL unary tests and the IsNull function to be treated as
		/// exclusive; when false both always end up in Remaining.
		/// </summary>
		readonly bool isNullTestAllowed;

		public static ExclusiveExpressionResult GetExclusiveExpression(
			PreProcessorState preProcessorState,
			SwqlExpression expression, string entityAlias,
			Predicate<EntityExpression> isEntityAllowed = null,
			Predicate<SelectStatement> isSubqueryAllowed = null,
			bool isNullTestAllowed = false)
		{
			// A null operand yields (null, null), so a binary parent sees no remaining part on
			// that side.
			if (expression == null)
			{
				return new ExclusiveExpressionResult(null, null);
			}

			var visitor = new ExclusiveExpressionFinder(preProcessorState, entityAlias, isEntityAllowed, isSubqueryAllowed, isNullTestAllowed);
			return expression.Accept(visitor);
		}

		public ExclusiveExpressionFinder(PreProcessorState preProcessorState, string entityAlias,
			Predicate<EntityExpression> isEntityAllowed, Predicate<SelectStatement> isSubqueryAllowed, bool isNullTestAllowed)
		{
			// A null or empty alias is rejected because exclusiveness is decided by comparing
			// entity names with it.
			if (string.IsNullOrEmpty(entityAlias))
				throw new ArgumentNullException(nameof(entityAlias));

			this.entityAlias = entityAlias;
			state = preProcessorState;
			this.isEntityAllowed = isEntityAllowed;
			this.isSubqueryAllowed = isSubqueryAllowed;
			this.isNullTestAllowed = isNullTestAllowed;
		}

		/// <summary>
		/// Any node kind without its own visit lands here and is put wholly in Remaining, so the
		/// split may be less fine but never includes a foreign reference in Exclusive.
		/// </summary>
		internal override ExclusiveExpressionResult VisitDefault(SwqlExpression node)
		{
			log.DebugFormat(
				"Unhandled expression type {0} in ExclusiveExpressionFinder: {1}. Query optimization may be affected, but correctness should not be.",
				node.GetType(), node);
			return new ExclusiveExpressionResult(null, node);
		}

		internal override ExclusiveExpressionResult Visit(SelectStatement statement)
		{
			PreProcessorState subPreProcessorState = state.SubQueries[statement.Tag];
			// A subquery is exclusive as a whole only when the outer-reference check returns false
			// for this alias and the optional subquery filter accepts it; otherwise the base
			// visitor decides.
			if (!OuterQueryReferenceChecker.Check(state, entityAlias, subPreProcessorState, statement) &&
				(isSubqueryAllowed == null || isSubqueryAllowed(statement)))
			{
				return new ExclusiveExpressionResult(statement, null);
			}
			return base.Visit(statement);
		}

		internal override ExclusiveExpressionResult Visit(BinaryExpression binary)
		{
			ExclusiveExpressionResult leftResult = GetExclusiveExpression(state, binary.Left, entityAlias, isEntityAllowed, isSubqueryAllowed, isNullTestAllowed);
			ExclusiveExpressionResult rightResult = GetExclusiveExpression(state, binary.Right, entityAlias, isEntityAllowed, isSubqueryAllowed, isNullTestAllowed);

			// We handle the case where the only sub expression that is exclusive to 'entity' is a table/URI.
			// Since if a table or URI only exists in one branch, we will always be able to return complete results
			// even if that branch has zero rows - in the case of 0 rows, we won't have to query the other table/URI.
			if (binary.ExpressionKind == ExpressionKind.And)
			{
				// Example with alias n: n.A = 1 AND m.B = 2 gives Exclusive n.A = 1 and Remaining
				// m.B = 2, since MakeAnd drops the null halves.
				if (leftResult.Exclusive != null || rightResult.Exclusive != null)
				{
					return new ExclusiveExpressionResult(
						MakeAnd(leftResult.Exclusive, rightResult.Exclusive),
						MakeAnd(leftResult.Remaining, rightResult.Remaining));
				}
			}

			// For non-AND operators, and for an AND whose sides have no exclusive part, the
			// expression is either exclusive whole or remaining whole; for example n.A = m.B stays
			// whole in Remaining.
			if (leftResult.Remaining == null &&
				rightResult.Remaining == null)
			{
				return new ExclusiveExpressionResult(binary, null);
			}

			return new ExclusiveExpressionResult(null, binary);
		}

		internal override ExclusiveExpressionResult Visit(UnaryExpression unary)
		{
			// Only null tests may be pushed through a unary; the operator is reapplied to each
			// non-null half of its operand's split.
			if (isNullTestAllowed)
			{
				if (unary.Operator == UnaryOperator.IsNull || unary.Operator == UnaryOperator.IsNotNull)
				{
					ExclusiveExpressionResult exclusiveExpressionResult = 
						GetExclusiveExpression(state, unary.Expression, entityAlias, isEntityAllowed, isSubqueryAllowed, isNullTestAllowed);

					UnaryExpression newExclusiveExpression = exclusiveExpressionResult.Exclusive == null
						? null : new UnaryExpression(unary.Operator, exclusiveExpressionResult.Exclusive, TypeInformation.Boolean);

					UnaryExpression newRemainingExpression = exclusiveExpressionResult.Remaining == null
						? null : new UnaryExpression(unary.Operator, exclusiveExpressionResult.Remaining, TypeInformation.Boolean);

					return new ExclusiveExpressionResult(newExclusiveExpression, newRemainingExpression);
				}
			}

			return new ExclusiveExpressionResult(null, unary);
		}

		internal override ExclusiveExpressionResult Visit(EntityExpression entity)
		{
			// The comparison is case-sensitive on the full entity name, and the optional filter
			// can still refuse a matching entity.
			if (entity.QualifiedEntity.FullName != entityAlias ||
				(isEntityAllowed != null && !isEntityAllowed(entity)))
			{
				return new ExclusiveExpressionResult(null, entity);
			}
			return new ExclusiveExpressionResult(entity, null);
		}

		/// <summary>
		/// Constants and parameters depend on no entity, so they never prevent a parent from being
		/// exclusive.
		/// </summary>
		internal override ExclusiveExpressionResult Visit(ConstantExpression literal)
		{
			return new ExclusiveExpressionResult(literal, null);
		}

		internal override ExclusiveExpressionResult Visit(ParameterExpression parameterExpression)
		{
			return new ExclusiveExpressionResult(parameterExpression, null);
		}

		internal override ExclusiveExpressionResult Visit(FunctionCallExpression function)
		{
			// All stops at the first argument with a remaining part; f(n.A, 1) is exclusive,
			// f(n.A, m.B) is not.
			if (function.Parameters.Select(arg => arg.Accept(this)).All(r => r.Remaining == null))
			{
				if (isNullTestAllowed || !function.FunctionName.Equals("IsNull", StringComparison.OrdinalIgnoreCase))
					return new ExclusiveExpressionResult(function, null);
			}

			return new ExclusiveExpressionResult(null, function);
		}

		internal override ExclusiveExpressionResult Visit(ExpressionListExpression list)
		{
			var remaining = new List<SwqlExpression>(list.Expressions.Count);
			var exclusive = new List<SwqlExpression>(list.Expressions.Count);
			foreach (var expr in list.Expressions)
			{
				var result = expr.Accept(this);
				// An element that is only partly exclusive is kept whole, as the original, in the
				// remaining list rather than split.
				if (result.Exclusive != null && result.Remaining == null)
				{
					exclusive.Add(result.Exclusive);
				}
				else
				{
					remaining.Add(expr);
				}
			}
			return new ExclusiveExpressionResult(MakeList(exclusive), MakeList(remaining));
		}

		SwqlExpression MakeList(List<SwqlExpression> list)
		{
			if (list.Count == 0)
			{
				return null;
			}

			return new ExpressionListExpression(list);
		}

		/// <summary>
		/// Returns null when both sides are null, so an empty half stays null instead of becoming
		/// an empty AND.
		/// </summary>
		static SwqlExpression MakeAnd(SwqlExpression left, SwqlExpression right)
		{
			if (left != null && right != null)
			{
				return new BinaryExpression(ExpressionKind.And, left, right, false, TypeInformation.Boolean);
			}
			return left ?? right;
		}
	}
}
