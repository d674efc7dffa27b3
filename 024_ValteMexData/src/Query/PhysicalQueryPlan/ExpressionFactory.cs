/*
 * Turns a parsed SWQL expression tree into the query engine's executable expression objects.
 * MakeExpression is the entry point: it hands the root node to this visitor, and each Visit
 * overload calls Accept(this) on its child nodes, so the result is built bottom-up. Most result
 * types come straight from the AST's ResultType. Aggregates, unary operators and expression lists
 * instead work out their type here. Function calls are matched by lower-cased name against a fixed
 * set of built-ins, and any other name is routed through the catalog to the data provider that
 * registered it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;
using ValueType = ValteMex.Data.SWQL.ValueType;
using BinaryExpression = ValteMex.Data.SWQL.AST.BinaryExpression;
using ConstantExpression = ValteMex.Data.SWQL.AST.ConstantExpression;
using ExpressionListExpression = ValteMex.Data.SWQL.AST.ExpressionListExpression;
using ParameterExpression = ValteMex.Data.SWQL.AST.ParameterExpression;
using SearchedCaseExpression = ValteMex.Data.SWQL.AST.SearchedCaseExpression;
using SimpleCaseExpression = ValteMex.Data.SWQL.AST.SimpleCaseExpression;
using UnaryExpression = ValteMex.Data.SWQL.AST.UnaryExpression;
using UnaryOperator = ValteMex.Data.SWQL.UnaryOperator;
using AggregateExpression = ValteMex.Data.SWQL.AST.AggregateExpression;
using ExpressionKind = ValteMex.Data.SWQL.ExpressionKind;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    internal class ExpressionFactory : DefaultSwqlExpressionVisitorOfT<Expression>
    {
        /// <summary>
        /// Catalog used in two ways: to compute a function's return type from its argument types,
        /// and to find the data provider for functions that are not built in.
        /// </summary>
        private readonly IDataProviderCatalog catalog;

        public ExpressionFactory(IDataProviderCatalog catalog)
        {
            if (catalog == null) throw new ArgumentNullException("catalog");

            this.catalog = catalog;
        }

        public Expression MakeExpression(SwqlExpression expression)
        {
            if (expression == null) throw new ArgumentNullException("expression");

            return expression.Accept(this);
        }

        /// <summary>
        /// Entry point for callers that already hold translated arguments. The result type is
        /// computed from the arguments' Type values via FunctionHelper, then the shared name-based
        /// dispatch below builds the node.
        /// </summary>
        public Expression MakeFunctionExpression(string functionName, IEnumerable<Expression> arguments)
        {
            TypeInformation resultType = FunctionHelper.GetFunctionReturnType(functionName, arguments.Select(expr => expr.Type), catalog);

            return MakeFunctionExpression(functionName, resultType, arguments);
        }

        public Expression MakeInverseFunctionExpression(string functionName, IEnumerable<Expression> arguments)
        {
            throw new NotImplementedException("Inverse transforms not implemented.");
        }

        /// <summary>
        /// Uses the result type already recorded on the AST node rather than recomputing it. The
        /// Select is deferred, so argument nodes are visited only when the dispatcher enumerates
        /// them: First() visits one, and Take(2) visits at most two.
        /// </summary>
        internal override Expression Visit(FunctionCallExpression function)
        {
            return MakeFunctionExpression(
                function.FunctionName,
                function.ResultType,
                function.Parameters.Select(swqlExpr => swqlExpr.Accept(this)));
        }

        private Expression MakeFunctionExpression(FunctionCallExpression function, IDataProvider provider)
        {
            IEnumerable<Expression> arguments = function.Parameters.Select(expr => expr.Accept(this));

            return provider.MakeFunctionExpression(function.FunctionName, arguments);
        }

        /// <summary>
        /// The argument is translated before the name is examined, so an unsupported aggregate
        /// still visits its argument first. Names are matched case-insensitively, so "SUM" and
        /// "sum" both reach the sum branch. COUNT is always Int32 and AVG always Double. MIN, MAX
        /// and SUM take the argument's type, so SUM over an Int64 column yields an Int64
        /// SumExpression. Every aggregate node gets the same
        /// AggregateExpressionStateManager.Instance.
        /// </summary>
        internal override Expression Visit(AggregateExpression aggregateExpression)
        {
            Expression argumentExpression = aggregateExpression.Arguments.Accept(this);

            switch (aggregateExpression.FunctionName.ToLowerInvariant())
            {
                case "count":
                    return new CountExpression(argumentExpression, TypeInformation.Int32, AggregateExpressionStateManager.Instance);
                case "min":
                    return new MinExpression(argumentExpression, argumentExpression.Type, AggregateExpressionStateManager.Instance);
                case "max":
                    return new MaxExpression(argumentExpression, argumentExpression.Type, AggregateExpressionStateManager.Instance);
                case "avg":
                    return new AvgExpression(argumentExpression, TypeInformation.Double, AggregateExpressionStateManager.Instance); // AVG is double
                case "sum":
                    return new SumExpression(argumentExpression, argumentExpression.Type, AggregateExpressionStateManager.Instance);
            }

            throw new InvalidOperationException(string.Format("Aggregate function {0} is not supported.", aggregateExpression.FunctionName));
        }

        /// <summary>
        /// An entity reference becomes a column read identified by its PropertyRef, typed with the
        /// AST's result type.
        /// </summary>
        internal override Expression Visit(EntityExpression entity)
        {
            return new Expressions.ColumnExpression(entity.PropertyRef, entity.ResultType);
        }

        internal override Expression Visit(ExpressionListExpression expressionList)
        {
            List<Expression> expressions = new List<Expression>(expressionList.Expressions.Count);

            // Void marks "no element seen yet"; the first element's type replaces it, and each
            // later element must match exactly.
            TypeInformation elementType = TypeInformation.Void;
            foreach (SwqlExpression swqlExpression in expressionList.Expressions)
            {
                Expression currentExpression = swqlExpression.Accept(this);
                // Example: for (1, 2, 'a') the first two set and keep Int32, then the string's
                // type differs, so an ArgumentException is thrown. An empty list produces a list
                // whose element type stays Void.
                if (elementType != TypeInformation.Void && currentExpression.Type != elementType)
                {
                    throw new ArgumentException("Expressions in the expression list must be of same type");
                }
                elementType = currentExpression.Type;
                expressions.Add(currentExpression);
            }

            return new Data.Query.Expressions.ExpressionListExpression(expressions, elementType);
        }

        /// <summary>
        /// Maps each SWQL operator kind onto one of the engine's comparison, logical, arithmetic or
        /// text node families. IN and NOT IN are treated as comparisons, and LessThan maps to
        /// ComparisonKind.Lower. IsA is built directly from its two translated operands, with no
        /// result type supplied. Any other kind raises a ParserException.
        /// </summary>
        internal override Expression Visit(BinaryExpression binary)
        {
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
                    return new IsAExpression(binary.Left.Accept(this), binary.Right.Accept(this));
                case ExpressionKind.Plus:
                    return MakeArithmeticExpression(Operator.Add, binary);
                case ExpressionKind.Minus:
                    return MakeArithmeticExpression(Operator.Sub, binary);
                case ExpressionKind.Multiply:
                    return MakeArithmeticExpression(Operator.Mult, binary);
                case ExpressionKind.Divide:
                    return MakeArithmeticExpression(Operator.Div, binary);
                case ExpressionKind.Like:
                    return MakeTextExpression(TextOperator.Like, binary);
                case ExpressionKind.NotLike:
                    return MakeTextExpression(TextOperator.NotLike, binary);
            }

            throw new ParserException(string.Format("Unsupported binary operation type {0}", binary.ExpressionKind));
        }

		/// <summary>
		/// Literal text is parsed with the invariant culture, so "1.5" reads the same whatever the
		/// machine's locale. Both Float and Double literals become double scalars. NULL becomes a
		/// DBNull.Value scalar.
		/// </summary>
		internal override Expression Visit(ConstantExpression constant)
		{
		    switch (constant.Type)
			{
				case ValueType.String:
					return new ScalarExpression<string>(constant.Value, constant.ResultType);
				case ValueType.Int:
					// Int32.Parse throws a FormatException for malformed text and an
					// OverflowException for text outside the Int32 range, such as "3000000000";
					// the Int64 and Double parses behave the same way.
					return new ScalarExpression<int>(Int32.Parse(constant.Value, CultureInfo.InvariantCulture), constant.ResultType);
				case ValueType.Long:
					return new ScalarExpression<long>(Int64.Parse(constant.Value, CultureInfo.InvariantCulture), constant.ResultType);
				case ValueType.Double:
				case ValueType.Float:
					return new ScalarExpression<double>(Double.Parse(constant.Value, CultureInfo.InvariantCulture), constant.ResultType);
				case ValueType.Boolean:
					return new ScalarExpression<bool>(BooleanParser.Parse(constant.Value), constant.ResultType);
                case ValueType.NULL:
                    return new ScalarExpression<DBNull>(DBNull.Value, constant.ResultType);
                default:
					throw new InvalidOperationException("Unsupported literal type");
			}
		}

		/// <summary>
		/// Only the listed operators are accepted; the switch has no default branch, so anything
		/// else falls through to the ParserException below.
		/// </summary>
		internal override Expression Visit(UnaryExpression unary)
		{
			switch(unary.Operator)
			{
				case UnaryOperator.Positive:
					// Unary plus adds no node: the operand's translated expression is returned as
					// is.
					return unary.Expression.Accept(this);
				case UnaryOperator.Negative:
					return MakeUnaryExpression(Data.Query.Expressions.UnaryOperator.Negate, unary.Expression);
				// The SWQL bitwise-not operator maps onto the engine's Not operator, which
				// MakeUnaryExpression types as Boolean.
				case UnaryOperator.BitwizeNot:
					return MakeUnaryExpression(Data.Query.Expressions.UnaryOperator.Not, unary.Expression);
                case UnaryOperator.IsNull:
                    return MakeUnaryExpression(Data.Query.Expressions.UnaryOperator.IsNull, unary.Expression);
                case UnaryOperator.IsNotNull:
                    return MakeUnaryExpression(Data.Query.Expressions.UnaryOperator.IsNotNull, unary.Expression);
            }

			throw new ParserException(string.Format("Unsupported unary operation type {0}", unary.Operator));
		}

		/// <summary>
		/// Only the parameter's name and declared type are carried over; no value is attached when
		/// the node is created.
		/// </summary>
		internal override Expression Visit(ParameterExpression parameterExpression)
		{
			return new Data.Query.Expressions.ParameterExpression(parameterExpression.Name, parameterExpression.ResultType);
		}

        /// <summary>
        /// WHEN clauses are translated through MakeWhenClause as a deferred sequence. A missing
        /// ELSE is passed on as null instead of being visited.
        /// </summary>
        internal override Expression Visit(SearchedCaseExpression searchedCaseExpression)
        {
            return new Data.Query.Expressions.SearchedCaseExpression(
                searchedCaseExpression
                    .WhenClauses
                    .Select(MakeWhenClause),
                searchedCaseExpression.ElseExpression == null ? null : searchedCaseExpression.ElseExpression.Accept(this),
                searchedCaseExpression.ResultType
                );
        }

        /// <summary>
        /// The input expression is translated first, and the WHEN clauses reuse the searched-case
        /// WhenClause type, pairing each match value with its result.
        /// </summary>
        internal override Expression Visit(SimpleCaseExpression simpleCaseExpression)
        {
            return new Data.Query.Expressions.SimpleCaseExpression(
                simpleCaseExpression.InputExpression.Accept(this),
                simpleCaseExpression
                    .WhenClauses
                    .Select(MakeWhenClause),
                simpleCaseExpression.ElseExpression == null ? null : simpleCaseExpression.ElseExpression.Accept(this),
                simpleCaseExpression.ResultType
                );
        }

	    /// <summary>
	    /// Translates both halves of one WHEN branch, the condition or match value and the result,
	    /// through this same visitor.
	    /// </summary>
	    private Data.Query.Expressions.SearchedCaseExpression.WhenClause MakeWhenClause(
            WhenClause whenClause)
        {
            return new Data.Query.Expressions.SearchedCaseExpression.WhenClause(
                whenClause.WhenExpression.Accept(this),
                whenClause.ResultExpression.Accept(this)
                );
        }

        /// <summary>
        /// Shared dispatch for function calls. Built-in names are matched case-insensitively.
        /// Single-argument built-ins take arguments.First(), which throws InvalidOperationException
        /// when there are no arguments. Any arguments beyond those a built-in reads are neither
        /// used nor enumerated.
        /// </summary>
        private Expression MakeFunctionExpression(string functionName, TypeInformation resultType,
            IEnumerable<Expression> arguments)
        {
            switch (functionName.ToLowerInvariant())
            {
                case "toutc":
                    return new Data.Query.Expressions.ConvertLocalToUtcExpression(
                        arguments.First(),
                        resultType);
                case "isnull":
                    // ISNULL reads exactly two arguments; with only one, the Take(2) array has
                    // length 1 and the index [1] throws IndexOutOfRangeException.
                    Expression[] twoArguments = arguments.Take(2).ToArray();
                    return new Data.Query.Expressions.IsNullFunctionExpression(
                        twoArguments[0],
                        twoArguments[1],
                        resultType);
                case "escapeswisurivalue":
                    return new Data.Query.Expressions.EscapeSwisUriValueFunctionExpression(
                        arguments.First(),
                        resultType);
                case "tostring":
                    return new Data.Query.Expressions.ToStringFunctionExpression(
                        arguments.First(),
                        resultType);
                case "splitstringtoarray":
                    return new Data.Query.Expressions.SplitStringToArrayFunctionExpression(
                        arguments.First(),
                        resultType);
                case "round":
                    Expression[] twoRoundArguments = arguments.Take(2).ToArray();
                    // ROUND's precision is optional. round(x) gets a constant Int32 precision of
                    // 0, while round(x, 2) uses the translated second argument.
                    Expression precisionExpression = twoRoundArguments.Length == 1 ?
                        new ScalarExpression<int>(0, TypeInformation.Int32) : twoRoundArguments[1];
                    return new Data.Query.Expressions.RoundFunctionExpression(
                        twoRoundArguments[0],
                        precisionExpression,
                        resultType);
                case "floor":
                    return new Data.Query.Expressions.FloorFunctionExpression(
                        arguments.First(),
                        resultType);
                case "abs":
                    return new Data.Query.Expressions.AbsFunctionExpression(
                        arguments.First(),
                        resultType);
                case "ceiling":
                    return new Data.Query.Expressions.CeilingFunctionExpression(
                        arguments.First(),
                        resultType);
                case "uriequals":
                    // URIEQUALS is built from its first two arguments only, and the resolved
                    // resultType is not passed to this node.
                    Expression[] twoUrlEqualsArguments = arguments.Take(2).ToArray();
                    return new Data.Query.Expressions.UriEqualsFunctionExpression(
                        twoUrlEqualsArguments[0],
                        twoUrlEqualsArguments[1]);
                default:
                    // Names that are not built in are looked up in the catalog. The function's
                    // registered provider name is resolved to the provider, and the provider
                    // builds the node from the same argument sequence. A name with no registered
                    // provider leaves the switch and reaches the "not supported" exception.
                    string providerName;
                    if (catalog.TryGetDataProviderForFunction(functionName, out providerName))
                    {
                        IDataProvider provider;
                        catalog.TryGetDataProvider(providerName, out provider);
                        return provider.MakeFunctionExpression(functionName, arguments);
                    }
                    break;
            }

            throw new InvalidOperationException(String.Format("function {0} is not supported", functionName));
        }

		/// <summary>
		/// The operand is translated before the operator is checked.
		/// </summary>
		private Expression MakeUnaryExpression(Data.Query.Expressions.UnaryOperator unaryOperator, SwqlExpression swqlExpression)
		{
			Expression expression = swqlExpression.Accept(this);

			TypeInformation type;

			switch (unaryOperator)
			{
				// Negation keeps the operand's type, so negating an Int64 column gives an Int64
				// node.
				case Data.Query.Expressions.UnaryOperator.Negate:
					type = expression.Type;
					break;
				// Not, IsNull and IsNotNull all yield Boolean whatever the operand's type.
				case Data.Query.Expressions.UnaryOperator.Not:
				case Data.Query.Expressions.UnaryOperator.IsNull:
                case Data.Query.Expressions.UnaryOperator.IsNotNull:
					type = TypeInformation.Boolean;
					break;
				default:
					throw new ParserException(string.Format("Unsupported unary operation type {0}", unaryOperator));
			}

			Data.Query.Expressions.UnaryExpression result = new Data.Query.Expressions.UnaryExpression(unaryOperator, expression, type);

			return result;
		}

		/// <summary>
		/// The left operand is translated before the right. No result type is supplied here;
		/// ComparisonExpression receives only the comparison kind and the two operands.
		/// </summary>
		private Expression MakeComparisonExpression(ComparisonKind comparison, BinaryExpression binaryExpression)
		{
			Expression left = binaryExpression.Left.Accept(this);
			Expression right = binaryExpression.Right.Accept(this);

			ComparisonExpression result = new ComparisonExpression(comparison, left, right);

			return result;
		}


        /// <summary>
        /// The operands are translated left then right, and only the connector and the two operands
        /// are passed on.
        /// </summary>
        private Expression MakeLogicalExpression(LogicalConnector connector, BinaryExpression binaryExpression)
		{
			Expression left = binaryExpression.Left.Accept(this);
			Expression right = binaryExpression.Right.Accept(this);

			LogicalExpression result = new LogicalExpression(connector, left, right);

			return result;
		}

		/// <summary>
		/// The result type is the AST's ResultType for the whole binary node, not one derived here
		/// from the operand types.
		/// </summary>
		private Expression MakeArithmeticExpression (Data.Query.Expressions.Operator op, BinaryExpression binaryExpression)
		{
			Expression left = binaryExpression.Left.Accept(this);
			Expression right = binaryExpression.Right.Accept(this);

			ArithmeticExpression result = new ArithmeticExpression(op, left, right, binaryExpression.ResultType);

			return result;
		}

		/// <summary>
		/// LIKE and NOT LIKE nodes likewise take their result type from the AST rather than fixing
		/// it to Boolean here.
		/// </summary>
		private Expression MakeTextExpression (Data.Query.Expressions.TextOperator op, BinaryExpression binaryExpression)
		{
			Expression left = binaryExpression.Left.Accept(this);
			Expression right = binaryExpression.Right.Accept(this);

			TextExpression result = new TextExpression(op, left, right, binaryExpression.ResultType);

			return result;
		}
	}
}
