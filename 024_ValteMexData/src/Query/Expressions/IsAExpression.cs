/*
 * Tests whether the entity type named by the left operand is the type named by the right operand,
 * or derives from it. Both names are looked up in the schema of the current query execution
 * context.
 */
namespace ValteMex.Data.Query.Expressions
{
	using System;
	using System.Diagnostics;
	using ValteMex.Data.Entity;
	using ValteMex.Data.Utility;

	internal class IsAExpression : BinaryExpression, IIsAExpression
	{
		public IsAExpression(Expression lhs, Expression rhs) : base(ExpressionType.IsA, lhs, rhs, TypeInformation.Boolean)
		{
		}

		public override object Evaluate(IToople tuple)
		{
			object lhsValue = lhs.Evaluate(tuple);
			object rhsValue = rhs.Evaluate(tuple);
			// An empty left name yields false before any schema lookup, even when the right name
			// is unknown.
			if (lhsValue.ToString().Length == 0)
			{
				return false;
			}
			Entity.SchemaModel.IEntityType entity;
			// Both names must exist in the schema; if either lookup fails,
			// InvalidOperationException is thrown.
			if (!QueryExecutionContext.Current.Schema.GetEntity(lhsValue.ToString(), out entity))
			{
				throw new InvalidOperationException(string.Format("Failed to find entity type {0}", lhsValue));
			}
			Entity.SchemaModel.IEntityType parentEntity;
			if (!QueryExecutionContext.Current.Schema.GetEntity(rhsValue.ToString(), out parentEntity))
			{
				throw new InvalidOperationException(string.Format("Failed to find entity type {0}", rhsValue));
			}
			// The name match ignores case, so a type compared with its own name in different
			// casing is true without the subclass test.
			return entity.Identity.Equals(rhsValue.ToString(), StringComparison.OrdinalIgnoreCase) || entity.IsSubclassOf(parentEntity);
		}

		public override string ToString()
		{
			return string.Format("{0} IsA {1}", lhs.ToString(), rhs.ToString());
		}

		[DebuggerStepThrough]
		public override T Accept<T>(IQueryExpressionVisitor<T> visitor)
		{
			return visitor.Visit(this);
		}

		[DebuggerStepThrough]
		public override void Accept(IQueryExpressionVisitor visitor)
		{
			visitor.Visit(this);
		}
	}
}
