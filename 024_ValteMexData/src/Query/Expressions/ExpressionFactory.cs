/*
 * Converts a parsed SWQL syntax tree into the executable query expression tree by visiting each
 * SWQL node and building the matching Expression, recursing through Accept into the operands.
 * Function calls are resolved by the injected function registry and aggregates are picked by name.
 * Binary operators are mapped onto comparison, logical, arithmetic, text or IsA nodes, and
 * literals are parsed from their text with the invariant culture. A Negate flag on a comparison,
 * logical, text or IsA node becomes a Boolean Not wrapped around the built node. Subqueries and
 * unknown operators throw InvalidOperationException.
 */
namespace ValteMex.Data.Query.Expressions
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using ValteMex.Data.SWQL;
	using ValteMex.Data.SWQL.AST;
	using ValteMex.Data.Utility;
	using ExpressionKind = ValteMex.Data.SWQL.ExpressionKind;
	using SwqlExpression = ValteMex.Data.SWQL.AST.SwqlExpression;
	using TypeHelper = ValteMex.Data.Utility.TypeHelper;

	internal class ExpressionFactory : DefaultSwqlExpressionVisitorOfT<Expression>
	{
		/// <summary>
		/// Resolves function names in Visit(FunctionCallExpression). Only the static MakeExpression
		/// checks it for null; the constructor does not.
		/// </summary>
		private readonly IFunctionRegistry functionRegistry;

		internal ExpressionFactory(IFunctionRegistry functionRegistry)
		{
			this.functionRegistry = functionRegistry;
		}

		internal Expression MakeExpression(ISwqlExpression expression)
		{
			// Rejects a null root before dispatch; nested nodes are not checked again.
			ArgumentCheck.NotNull(expression, "expression");
			return expression.Accept(this);
		}

		internal static Expression MakeExpression(ISwqlExpression expression, IFunctionRegistry functionRegistry)
		{
			ArgumentCheck.NotNull(expression, "expression");
			ArgumentCheck.NotNull(functionRegistry, "functionRegistry");
			// A new visitor per call; its only state is the registry.
			var visitor = new ExpressionFactory(functionRegistry);
			return visitor.MakeExpression(expression);
		}

		internal override Expression Visit(SelectStatement statement)
		{
			// A SELECT nested inside an expression cannot be translated, so the whole conversion
			// fails here.
			throw new InvalidOperationException("Subqueries are not supported.");
		}

		internal override Expression Visit(FunctionCallExpression function)
		{
			// The parameters are passed as a deferred LINQ query, so each one is converted only
			// when the registry enumerates the sequence, and again on every enumeration. The cast
			// throws InvalidCastException if the registry returns something that is not an
			// Expression.
			return (Expression)functionRegistry.MakeFunction(
				function.FunctionName,
				from swqlExpr in function.Parameters
				select swqlExpr.Accept(this),
				function.ResultType);
		}

		internal override Expression Visit(ValteMex.Data.SWQL.AST.AggregateExpression aggregateExpression)
		{
			// The argument is converted once, before the name is examined, so an unsupported
			// aggregate throws only after its argument has been converted.
			var argument = aggregateExpression.Arguments.Accept(this);

			// Matching ignores case: COUNT, Count and count all take the first branch.
			switch (aggregateExpression.FunctionName.ToLowerInvariant())
			{
				case "count":
					// Count always yields Int32 and is the only aggregate that receives the
					// DISTINCT flag.
					return new CountExpression(argument, TypeInformation.Int32, AggregateExpressionStateManager.Instance, aggregateExpression.IsDistinct);
				case "min":
					return new MinExpression(argument, argument.Type, AggregateExpressionStateManager.Instance);
				case "max":
					return new MaxExpression(argument, argument.Type, AggregateExpressionStateManager.Instance);
				case "avg":
					// Average is typed Double whatever the argument type, while min, max and sum
					// keep the argument's type.
					return new AvgExpression(argument, TypeInformation.Double, AggregateExpressionStateManager.Instance);
				case "sum":
					return new SumExpression(argument, argument.Type, AggregateExpressionStateManager.Instance);
				default:
					throw new InvalidOperationException(string.Format("Aggregate function {0} is not supported.", aggregateExpression.FunctionName));
			}
		}

		internal override Expression Visit(EntityExpression entity)
		{
			return new ColumnExpression(entity.PropertyRef, entity.ResultType);
		}

		internal override Expression Visit(ValteMex.Data.SWQL.AST.ExpressionListExpression expressionList)
		{
			var expressions = new List<Expression>(expressionList.Expressions.Count);
			// Void marks that no element has been seen yet, so an empty list keeps Void as its
			// type.
			var type = TypeInformation.Void;
			foreach (var expr in expressionList.Expressions)
			{
				var converted = expr.Accept(this);
				// The first element fixes the starting type, even when it is the null type. After
				// that, NULL elements are skipped so they do not affect the type. For (1, NULL,
				// 2.5) the type starts as the type of 1, ignores NULL, and is then combined with
				// the type of 2.5 by GetCompatibleType.
				if (type == TypeInformation.Void)
				{
					type = converted.Type;
				}
				else if (converted.Type != TypeInformation.NullType)
				{
					type = TypeHelper.GetCompatibleType(type, converted.Type);
				}
				expressions.Add(converted);
			}

			return new ExpressionListExpression(expressions, type);
		}

		internal override Expression Visit(ValteMex.Data.SWQL.AST.BinaryExpression binary)
		{
			// Every branch here honours the SWQL node's Negate flag except the arithmetic ones,
			// whose builder ignores it.
			switch (binary.ExpressionKind)
			{
				case ExpressionKind.Equal:
					return MakeComparisonExpression(ComparisonKind.Equal, binary);
				case ExpressionKind.NotEqual:
					return MakeComparisonExpression(ComparisonKind.NotEqual, binary);
				case ExpressionKind.LessThan:
					return MakeComparisonExpression(ComparisonKind.Lower, binary);
				case ExpressionKind.LessThanEqual:
					return MakeComparisonExpression(ComparisonKind.LowerOrEqual, binary);
				case ExpressionKind.GreaterThan:
					return MakeComparisonExpression(ComparisonKind.Greater, binary);
				case ExpressionKind.GreaterThanEqual:
					return MakeComparisonExpression(ComparisonKind.GreaterOrEqual, binary);
				case ExpressionKind.In:
					return MakeComparisonExpression(ComparisonKind.In, binary);
				case ExpressionKind.NotIn:
					return MakeComparisonExpression(ComparisonKind.NotIn, binary);
				case ExpressionKind.And:
					return MakeLogicalExpression(LogicalConnector.And, binary);
				case ExpressionKind.Or:
					return MakeLogicalExpression(LogicalConnector.Or, binary);
				case ExpressionKind.IsA:
					return MakeIsAExpression(binary);
				case ExpressionKind.BitwiseAnd:
					return MakeArithmeticExpression(Operator.BitwiseAnd, binary);
				case ExpressionKind.BitwiseOr:
					return MakeArithmeticExpression(Operator.BitwiseOr, binary);
				case ExpressionKind.Plus:
					return MakeArithmeticExpression(Operator.Add, binary);
				case ExpressionKind.Minus:
					return MakeArithmeticExpression(Operator.Sub, binary);
				case ExpressionKind.Multiply:
					return MakeArithmeticExpression(Operator.Mult, binary);
				case ExpressionKind.Divide:
					return MakeArithmeticExpression(Operator.Div, binary);
				case ExpressionKind.Modulo:
					return MakeArithmeticExpression(Operator.Mod, binary);
				case ExpressionKind.Like:
					return MakeTextExpression(TextOperator.Like, binary);
				case ExpressionKind.NotLike:
					return MakeTextExpression(TextOperator.NotLike, binary);
				default:
					throw new InvalidOperationException(string.Format("Unsupported binary operation type {0}", binary.ExpressionKind));
			}
		}

		internal override Expression Visit(ValteMex.Data.SWQL.AST.ConstantExpression constant)
		{
			// A null literal value becomes a DBNull scalar before the switch, so no parse is
			// attempted; the NULL value type below produces the same node.
			if (constant.Value == null)
			{
				return new ScalarExpression<DBNull>(DBNull.Value, constant.InferredType);
			}
			switch (constant.Type)
			{
				case ValteMex.Data.SWQL.ValueType.String:
					return new ScalarExpression<string>(constant.Value, constant.InferredType);
				case ValteMex.Data.SWQL.ValueType.Int:
					// int.Parse throws FormatException for non-numeric text and OverflowException
					// outside the Int32 range; long.Parse behaves the same for Int64.
					return new ScalarExpression<int>(int.Parse(constant.Value, CultureInfo.InvariantCulture), constant.InferredType);
				case ValteMex.Data.SWQL.ValueType.Long:
					return new ScalarExpression<long>(long.Parse(constant.Value, CultureInfo.InvariantCulture), constant.InferredType);
				case ValteMex.Data.SWQL.ValueType.Double:
					// With the invariant culture, 1.5 parses as one and a half whatever the
					// machine's locale.
					return new ScalarExpression<double>(double.Parse(constant.Value, CultureInfo.InvariantCulture), constant.InferredType);
				case ValteMex.Data.SWQL.ValueType.Float:
					// Float literals are parsed as double, the same as Double.
					return new ScalarExpression<double>(double.Parse(constant.Value, CultureInfo.InvariantCulture), constant.InferredType);
				case ValteMex.Data.SWQL.ValueType.Boolean:
					return new ScalarExpression<bool>(BooleanParser.Parse(constant.Value), constant.InferredType);
				case ValteMex.Data.SWQL.ValueType.NULL:
					return new ScalarExpression<DBNull>(DBNull.Value, constant.InferredType);
				case ValteMex.Data.SWQL.ValueType.DateTime:
					// Unlike the other literals, this node takes TypeInformation.DateTime rather
					// than the inferred type.
					return new ScalarExpression<DateTime>(DateTime.Parse(constant.Value, CultureInfo.InvariantCulture), TypeInformation.DateTime);
				default:
					throw new InvalidOperationException("Unsupported literal type");
			}
		}

		internal override Expression Visit(ValteMex.Data.SWQL.AST.UnaryExpression unary)
		{
			switch (unary.Operator)
			{
				case ValteMex.Data.SWQL.UnaryOperator.Positive:
					// Unary plus adds no node; the converted operand is returned as it is.
					return unary.Expression.Accept(this);
				case ValteMex.Data.SWQL.UnaryOperator.Negative:
					return MakeUnaryExpression(UnaryOperator.Negate, unary.Expression);
				case ValteMex.Data.SWQL.UnaryOperator.BitwizeNot:
					return MakeUnaryExpression(UnaryOperator.BitwizeNot, unary.Expression);
				case ValteMex.Data.SWQL.UnaryOperator.IsNull:
					return MakeUnaryExpression(UnaryOperator.IsNull, unary.Expression);
				case ValteMex.Data.SWQL.UnaryOperator.IsNotNull:
					return MakeUnaryExpression(UnaryOperator.IsNotNull, unary.Expression);
				default:
					throw new InvalidOperationException(string.Format("Unsupported unary operation type {0}", unary.Operator));
			}
		}

		internal override Expression Visit(ValteMex.Data.SWQL.AST.ParameterExpression parameterExpression)
		{
			return new ParameterExpression(parameterExpression.Name, parameterExpression.ResultType);
		}

		internal override Expression Visit(ValteMex.Data.SWQL.AST.SearchedCaseExpression searchedCaseExpression)
		{
			// When clauses are mapped through a deferred Select. ELSE is optional and is passed as
			// null when absent.
			return new SearchedCaseExpression(
				searchedCaseExpression.WhenClauses.Select(MakeWhenClause),
				searchedCaseExpression.ElseExpression == null ? null : searchedCaseExpression.ElseExpression.Accept(this),
				searchedCaseExpression.ResultType);
		}

		internal override Expression Visit(ValteMex.Data.SWQL.AST.SimpleCaseExpression simpleCaseExpression)
		{
			return new SimpleCaseExpression(
				simpleCaseExpression.InputExpression.Accept(this),
				simpleCaseExpression.WhenClauses.Select(MakeWhenClause),
				simpleCaseExpression.ElseExpression == null ? null : simpleCaseExpression.ElseExpression.Accept(this),
				simpleCaseExpression.ResultType);
		}

		private Expression MakeIsAExpression(ValteMex.Data.SWQL.AST.BinaryExpression binary)
		{
			Expression expression = new IsAExpression(
				binary.Left.Accept(this),
				binary.Right.Accept(this));
			// NOT ISA is built as Not(IsA(...)) rather than as a separate node kind.
			if (binary.Negate)
			{
				expression = MakeNotExpression(expression);
			}
			return expression;
		}

		private SearchedCaseExpression.WhenClause MakeWhenClause(ValteMex.Data.SWQL.AST.WhenClause whenClause)
		{
			// The simple and searched forms share this clause type, so both CASE builders call
			// this method.
			return new SearchedCaseExpression.WhenClause(whenClause.WhenExpression.Accept(this), whenClause.ResultExpression.Accept(this));
		}

		private Expression MakeUnaryExpression(UnaryOperator unaryOperator, SwqlExpression swqlExpression)
		{
			// The operand is converted before the operator is checked, so an unsupported operator
			// fails only after the subtree has been built.
			var argument = swqlExpression.Accept(this);
			TypeInformation type;
			switch (unaryOperator)
			{
				// Negation and bitwise complement keep the operand type, so negating an Int32
				// stays Int32.
				case UnaryOperator.Negate:
				case UnaryOperator.BitwizeNot:
					type = argument.Type;
					break;
				// Not and the null tests always yield Boolean. Not has no case in
				// Visit(UnaryExpression) above, and MakeNotExpression builds it directly.
				case UnaryOperator.Not:
				case UnaryOperator.IsNull:
				case UnaryOperator.IsNotNull:
					type = TypeInformation.Boolean;
					break;
				default:
					throw new InvalidOperationException(string.Format("Unsupported unary operation type {0}", unaryOperator));
			}

			return new UnaryExpression(unaryOperator, argument, type);
		}

		private Expression MakeComparisonExpression(ComparisonKind comparison, ValteMex.Data.SWQL.AST.BinaryExpression binaryExpression)
		{
			// Left is converted before right, following C# argument evaluation order; the other
			// binary builders do the same.
			Expression expression = new ComparisonExpression(
				comparison,
				binaryExpression.Left.Accept(this),
				binaryExpression.Right.Accept(this)
				);
			if (binaryExpression.Negate)
			{
				expression = MakeNotExpression(expression);
			}
			return expression;
		}

		private static UnaryExpression MakeNotExpression(Expression expression)
		{
			// The wrapper is always Boolean, whatever the type of the wrapped node.
			return new UnaryExpression(UnaryOperator.Not, expression, TypeInformation.Boolean);
		}

		private Expression MakeLogicalExpression(LogicalConnector connector, ValteMex.Data.SWQL.AST.BinaryExpression binaryExpression)
		{
			Expression expression = new LogicalExpression(
				connector,
				binaryExpression.Left.Accept(this),
				binaryExpression.Right.Accept(this)
				);
			if (binaryExpression.Negate)
			{
				expression = MakeNotExpression(expression);
			}
			return expression;
		}

		private Expression MakeArithmeticExpression(Operator op, ValteMex.Data.SWQL.AST.BinaryExpression binaryExpression)
		{
			return new ArithmeticExpression(
				op,
				binaryExpression.Left.Accept(this),
				binaryExpression.Right.Accept(this),
#pragma warning disable 618
				binaryExpression.ResultType
#pragma warning restore 618
				);
		}

		private Expression MakeTextExpression(TextOperator op, ValteMex.Data.SWQL.AST.BinaryExpression binaryExpression)
		{
			// Covers Like and NotLike; a Negate flag adds a Not around either one.
			Expression expression = new TextExpression(
				op,
				binaryExpression.Left.Accept(this),
				binaryExpression.Right.Accept(this)
				);
			if (binaryExpression.Negate)
			{
				expression = MakeNotExpression(expression);
			}
			return expression;
		}
	}
}
