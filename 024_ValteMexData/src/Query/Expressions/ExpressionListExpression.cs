/*
 * Holds an ordered list of converted expressions together with one type supplied by the builder.
 * The constructor copies the input sequence into a private list, so later changes to the caller's
 * collection do not show through. Evaluating the node itself gives null whatever the tuple.
 */
namespace ValteMex.Data.Query.Expressions
{
	using System.Text;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Diagnostics;
	using ValteMex.Data.Utility;

	internal class ExpressionListExpression : Expression, IExpressionListExpression
	{
		private readonly List<Expression> _expressions;
		private ReadOnlyCollection<Expression> _ro;

		public ReadOnlyCollection<Expression> Expressions
		{
			get
			{
				// The read-only wrapper is created on first access and cached; it wraps the
				// private list rather than copying it.
				return _ro ?? (_ro = _expressions.AsReadOnly());
			}
		}

		IEnumerable<IExpression> IExpressionListExpression.Expressions
		{
			get
			{
				// The interface view returns the private list itself, not the read-only wrapper.
				return _expressions;
			}
		}

		public ExpressionListExpression(IEnumerable<Expression> expressions, TypeInformation type) : base(type, ExpressionType.ExpressionList)
		{
			_expressions = new List<Expression>(expressions);
		}

		public override object Evaluate(IToople tuple)
		{
			return null;
		}

		public override string ToString()
		{
			bool first = true;
			// Output uses braces and bare commas, so two fields A and B print as {[A],[B]}.
			var sb = new StringBuilder("{");
			foreach (var expr in _expressions)
			{
				if (!first)
				{
					sb.Append(",");
				}
				sb.Append(expr.ToString());
				first = false;
			}
			sb.Append("}");

			return sb.ToString();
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
