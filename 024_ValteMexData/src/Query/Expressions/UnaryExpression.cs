using System;
using System.Diagnostics;
using ValteMex.Data.Utility;
using System.Globalization;

namespace ValteMex.Data.Query.Expressions
{
	/// <summary>
	/// SWQL unary arithmetic expression.
	/// </summary>
	internal class UnaryExpression : Expression, IUnaryExpression
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UnaryExpression"/> class.
		/// </summary>
		/// <param name="op">Type of the unary operator.</param>
		/// <param name="expression">Operand.</param>
		/// <param name="type">Specific type of the unary expression.</param>
		public UnaryExpression(UnaryOperator op, Expression expression, TypeInformation type)
			:base(type, ExpressionType.Unary)
		{
			if (expression == null) { throw new ArgumentNullException("expression"); }
			// NOT is rejected at construction unless the operand is typed Boolean, so this type
			// error surfaces when the expression is built rather than per row.
			if (op == UnaryOperator.Not && TypeInformation.Boolean != expression.Type) {
				throw new ArgumentException("NOT operator is only valid with boolean expressions.");
			}

			this.expression = expression;
			this.op = op;
		}

		/// <summary>
		/// Gets the type of unary operator.
		/// </summary>
		/// <value>The unary operator.</value>
		public UnaryOperator Operator
		{
			get {return this.op; }
		}

		/// <summary>
		/// Gets the operand of the expression.
		/// </summary>
		/// <value>The operand.</value>
		public Expression Operand
		{
			get {return this.expression; }
		}

		/// <summary>
		/// Gets the operand of the expression.
		/// </summary>
		/// <value>The operand.</value>
		IExpression IUnaryExpression.Operand
		{
			get {return this.expression; }
		}

		/// <summary>
		/// Evaluates the expression.
		/// </summary>
		/// <param name="tuple">Input tuple.</param>
		/// <returns>Evaluated result.</returns>
		public override object Evaluate(IToople tuple)
		{
			object operand = expression.Evaluate(tuple);

			switch (op) {
				case UnaryOperator.Negate :
					// The value is negated as a decimal and then converted to the declared result
					// type. Convert.ToDecimal throws on DBNull, so a NULL operand fails instead of
					// yielding NULL.
					return TypeHelper.ChangeType(-Convert.ToDecimal(operand, CultureInfo.InvariantCulture), this.Type.ClrType);
				case UnaryOperator.BitwizeNot :
					// The complement is taken on a 64-bit value and then converted to the declared
					// type; narrowing back can overflow for small types.
					return TypeHelper.ChangeType(~Convert.ToInt64(operand, CultureInfo.InvariantCulture), this.Type.ClrType);
				case UnaryOperator.Not :
					// Convert.ToBoolean throws on DBNull, so NOT of a NULL raises an error.
					return !Convert.ToBoolean(operand);
				case UnaryOperator.IsNull :
					return IsNull(operand);
				case UnaryOperator.IsNotNull :
					return !IsNull(operand);
				default :
					throw new InvalidOperationException("unsupported operator");
			}
		}

		private bool IsNull(object value)
		{
			// Both CLR null and DBNull count as NULL.
			return ((value == null) || (value == DBNull.Value));
		}

		/// <summary>
		/// Returns a string representation of the object.
		/// </summary>
		/// <returns>A string.</returns>
		public override string ToString()
		{
			// The format strings are indexed by the enum value, so the order of symbols must match
			// the UnaryOperator numbering.
			return string.Format(symbols[(int)this.op], this.expression.ToString());
		}

		/// <summary>
		/// Type-safe Visitor.
		/// </summary>
		/// <typeparam name="T">Result type of visitor's Visit methods.</typeparam>
		/// <param name="visitor">Visitor.</param>
		/// <returns>Result of visitor's Visit method.</returns>
		[DebuggerStepThrough]
		public override T Accept<T>(IQueryExpressionVisitor<T> visitor)
		{
			return visitor.Visit(this);
		}

		/// <summary>
		/// Visitor.
		/// </summary>
		/// <param name="visitor">Visitor.</param>
		[DebuggerStepThrough]
		public override void Accept(IQueryExpressionVisitor visitor)
		{
			visitor.Visit(this);
		}

		/// <summary>
		/// Operand.
		/// </summary>
		private readonly Expression expression;

		/// <summary>
		/// Operator.
		/// </summary>
		private readonly UnaryOperator op;

		/// <summary>
		/// Symbols.
		/// </summary>
		private static readonly string[] symbols = new string[] {
			"-({0})",
			"NOT({0})",
			"({0}) IS NULL",
			"({0}) IS NOT NULL",
			"~({0})"
		};
	}
}
