/*
 * Makes a copy of a WHERE clause with its subqueries taken out: each SelectStatement visited turns
 * into null, and the list and binary visitors decide how that null moves upward. A list drops null
 * entries and is null when none are left. AND keeps whichever side survives. OR is null when
 * either side is lost, and any other operator is null when an operand is lost or changed.
 */
#region Usings

using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL.AST;

using System;
using System.Collections.Generic;
using ExpressionKind = ValteMex.Data.SWQL.ExpressionKind;

#endregion

namespace ValteMex.Data.Query.Processor
{
	internal class WhereClauseSubqueryStripper : ParseTreeDuplicator
	{
		#region Constructors

		private WhereClauseSubqueryStripper()
		{
		}

		#endregion

		#region Methods

		public static WhereClause Strip(WhereClause expression)
		{
			if (expression == null)
			{
				throw new ArgumentNullException("expression");
			}

			var stripper = new WhereClauseSubqueryStripper();
			return (WhereClause)expression.Accept(stripper);
		}

		#endregion

		#region Visitor Methods

		internal override SwqlExpression Visit(SelectStatement statement)
		{
			// Remove subqueries.
			return null;
		}

		internal override SwqlExpression Visit(ExpressionListExpression expressionList)
		{
			var expressions = new List<SwqlExpression>(expressionList.Expressions.Count);
			var changed = false;

			foreach (var expression in expressionList.Expressions)
			{
				var strippedExpression = expression.Accept(this);
				if (strippedExpression != null)
				{
					expressions.Add(strippedExpression);
				}

				// Checked by reference, so a dropped entry (null) counts as a change.
				changed |= (expression != strippedExpression);
			}

			if (expressions.Count == 0)
			{
				return null;
			}

			if (!changed)
			{
				return expressionList;
			}

			return new ExpressionListExpression(expressions);
		}

		internal override SwqlExpression Visit(BinaryExpression binary)
		{
			var left = binary.Left.Accept(this);
			var right = binary.Right.Accept(this);

			if (binary.ExpressionKind == ExpressionKind.And || binary.ExpressionKind == ExpressionKind.Or)
			{
				if (left != null && right != null)
				{
					// The original node is kept when neither side changed, so untouched subtrees
					// keep their identity.
					return (left == binary.Left && right == binary.Right) ? binary : new BinaryExpression(binary.ExpressionKind, left, right, binary.Negate);
				}

				// Example: a = 1 AND x IN (subquery) loses its right side and becomes just a = 1.
				if (left != null && binary.ExpressionKind != ExpressionKind.Or)
				{
					return left;
				}

				// An AND that lost its left side returns the right side, which may itself be null.
				if (binary.ExpressionKind != ExpressionKind.Or)
				{
					return right;
				}

				// An OR that lost a side is dropped entirely, because keeping only one side would
				// narrow the condition.
				return null;
			}

			// Any other operator, such as a comparison, cannot stand without both operands and is
			// removed, as is one whose operand lost a subquery: an IN list without it would narrow
			// the condition.
			if ((left == null) || (right == null) || (left != binary.Left) || (right != binary.Right))
			{
				return null;
			}

			return binary;
		}

		#endregion
	}
}
