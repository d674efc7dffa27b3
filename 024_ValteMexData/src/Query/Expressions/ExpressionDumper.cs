/*
 * Turns a query expression tree into a readable string by walking it as a visitor. Each Visit
 * override renders its own node and recurses into the children through Accept, passing the same
 * dumper along, so the text nests in the shape of the tree. Binary forms come out fully
 * parenthesized, function and aggregate nodes are labelled with their runtime class name, and CASE
 * nodes span several lines. The dumper holds no fields, so nothing carries over between calls.
 */
namespace ValteMex.Data.Query.Expressions
{
	using System.Text;
	using System.Linq;

	internal class ExpressionDumper : QueryExpressionVisitor<string>
	{
		/// <summary>
		/// Starts the recursion at the root; the returned string covers the whole subtree.
		/// </summary>
		public static string Dump(Expression expr)
		{
			return expr.Accept(new ExpressionDumper());
		}

		public override string Visit(ArithmeticExpression expr)
		{
			return string.Format("({0} {1} {2})",
				expr.LeftOperand.Accept(this),
				expr.Operator,
				expr.RightOperand.Accept(this)
				);
		}

		public override string Visit(BaseFunctionExpression expr)
		{
			// Uses the runtime class name rather than the Name property, so a floor call prints as
			// FloorFunctionExpression(...), with its arguments joined by comma and space.
			return expr.GetType().Name + "(" + string.Join(", ",
				expr.ArgumentExpressions.Select(arg => arg.Accept(this)).ToArray()
				) + ")";
		}

		public override string Visit(ColumnExpression expr)
		{
			return expr.PropertyRef.ToString();
		}

		public override string Visit(ComparisonExpression expr)
		{
			return string.Format("({0} {1} {2})",
				expr.LeftOperand.Accept(this),
				expr.Operator,
				expr.RightOperand.Accept(this)
				);
		}

		/// <summary>
		/// Fallback for node kinds without their own override; it relies on the node's ToString.
		/// </summary>
		public override string Visit(Expression expr)
		{
			return expr.ToString();
		}

		public override string Visit(IsAExpression expr)
		{
			// Unlike the other binary forms, this one is not wrapped in parentheses.
			return expr.LeftOperand.Accept(this) + " ISA " + expr.RightOperand.Accept(this);
		}

		public override string Visit(LogicalExpression expr)
		{
			return string.Format("({0} {1} {2})",
				expr.LeftOperand.Accept(this),
				expr.Connector,
				expr.RightOperand.Accept(this)
				);
		}

		public override string Visit(NullExpression expr)
		{
			return "NULL";
		}

		public override string Visit<SType>(ScalarExpression<SType> expr)
		{
			return expr.ToString();
		}

		public override string Visit(TextExpression expr)
		{
			return string.Format("({0} {1} {2})",
				expr.LeftOperand.Accept(this),
				expr.Operator,
				expr.RightOperand.Accept(this)
				);
		}

		public override string Visit(UnaryExpression expr)
		{
			// There is no space between the operator and the operand, so a Not over field F
			// renders as (Not[F]).
			return string.Format("({0}{1})",
				expr.Operator,
				expr.Operand.Accept(this)
				);
		}

		public override string Visit(AggregateExpression expr)
		{
			return string.Format("{0}({1})", expr.GetType().Name, expr.Argument.Accept(this));
		}

		public override string Visit(ExpressionListExpression expr)
		{
			return "(" + string.Join(", ", expr.Expressions.Select(arg => arg.Accept(this)).ToArray()) + ")";
		}

		public override string Visit(ParameterExpression expr)
		{
			return "@" + expr.Name;
		}

		public override string Visit(SimpleCaseExpression expr)
		{
			// The input goes in parentheses after CASE. Each when clause follows on its own line
			// as WHEN condition : result, then ELSE only when present, then END.
			var sb = new StringBuilder("CASE (" + expr.InputExpression.Accept(this) + ")");
			foreach (var whenClause in expr.WhenClauses)
			{
				sb.AppendFormat("\nWHEN {0} : {1}", whenClause.WhenExpression.Accept(this), whenClause.ResultExpression.Accept(this));
			}
			if (expr.ElseExpression != null)
			{
				sb.AppendFormat("\nELSE {0}", expr.ElseExpression.Accept(this));
			}
			sb.Append("\nEND");
			return sb.ToString();
		}

		public override string Visit(SearchedCaseExpression expr)
		{
			// Same layout as the simple form, but with no input expression after CASE.
			var sb = new StringBuilder("CASE");
			foreach (var whenClause in expr.WhenClauses)
			{
				sb.AppendFormat("\nWHEN {0} : {1}", whenClause.WhenExpression.Accept(this), whenClause.ResultExpression.Accept(this));
			}
			if (expr.ElseExpression != null)
			{
				sb.AppendFormat("\nELSE {0}", expr.ElseExpression.Accept(this));
			}
			sb.Append("\nEND");
			return sb.ToString();
		}

		public override string Visit(FieldExpression expr)
		{
			return expr.ToString();
		}

		public override string Visit(SearchedCaseExpression.WhenClause expr)
		{
			// The two case visitors print when clauses inline, so this override returns an empty
			// string.
			return string.Empty;
		}
	}
}
