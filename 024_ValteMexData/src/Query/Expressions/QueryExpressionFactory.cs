#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace ValteMex.Data.Query.Expressions
{
    /// <summary>
    /// Builds concrete expression nodes behind the IExpressionFactory interfaces; every argument
    /// must be one of this assembly's Expression subclasses.
    /// </summary>
    public sealed class QueryExpressionFactory : IExpressionFactory
    {
        #region IExpressionFactory Members

        /// <summary>
        /// Creates the scalar expression.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public IScalarExpression<T> MakeScalarExpression<T>(T value, Utility.TypeInformation type)
        {
            return new ScalarExpression<T>(value, type);
        }

        /// <summary>
        /// Creates the function expression.
        /// </summary>
        /// <param name="function">The function.</param>
        /// <param name="type">The type.</param>
        /// <param name="arguments">The expressions.</param>
        /// /// <returns></returns>
        public IFunctionExpression MakeFunctionExpression(FunctionExpressionType function, Utility.TypeInformation type, params IExpression[] arguments)
        {
            // Cast throws InvalidCastException for any argument that is not an Expression, before
            // any constructor runs.
            Expression[] expressions = arguments.Cast<Expression>().ToArray();
            // Each case indexes expressions directly, so passing fewer arguments than a function
            // needs throws IndexOutOfRangeException.
            switch (function)
            {
                case FunctionExpressionType.Floor:
                    // The type argument is passed on only to Floor, Abs, SplitStringToArray,
                    // Ceiling, Round, IsNull and ArrayValueAt; the other cases pick their own
                    // result type.
                    return new FloorFunctionExpression(expressions[0], type);

                case FunctionExpressionType.EscapeSwisUriValue:
                    return new EscapeSwisUriValueFunctionExpression(expressions[0]);

                case FunctionExpressionType.Abs:
                    return new AbsFunctionExpression(expressions[0], type);

                case FunctionExpressionType.SplitStringToArray:
                    return new SplitStringToArrayFunctionExpression(expressions[0], type);

                case FunctionExpressionType.Ceiling:
                    return new CeilingFunctionExpression(expressions[0], type);

                case FunctionExpressionType.Round:
                    return new RoundFunctionExpression(expressions[0], expressions[1], type);

                case FunctionExpressionType.DateDiff:
                    return new DateDiffFunctionExpression(expressions[0], expressions[1], expressions[2]);

                case FunctionExpressionType.DatePart:
                    return new DatePartFunctionExpression(expressions[0], expressions[1]);

                case FunctionExpressionType.GetDate:
                    return new GetDateFunctionExpression();

                case FunctionExpressionType.GetUtcDate:
                    return new GetUtcDateFunctionExpression();

                case FunctionExpressionType.DateTime:
                    return new DateTimeFunctionExpression(expressions[0]);

                case FunctionExpressionType.ToString:
                    return new ToStringFunctionExpression(expressions[0]);

                case FunctionExpressionType.IsNull:
                    return new IsNullFunctionExpression(expressions[0], expressions[1], type);

                case FunctionExpressionType.ToUtc:
                    // ToUtc is built as a local-to-UTC conversion, always with false as its second
                    // argument.
                    return new ConvertLocalToUtcExpression(expressions[0], false);

                case FunctionExpressionType.UriEquals:
                    return new UriEqualsFunctionExpression(expressions[0], expressions[1]);

                case FunctionExpressionType.ArrayLength:
                    return new ArrayLengthFunctionExpression(expressions[0]);

                case FunctionExpressionType.ArrayValueAt:
                    return new ArrayValueAtFunctionExpression(expressions[0], expressions[1], type);

                case FunctionExpressionType.Custom:
                    // Custom functions are wrapped through MakeCustomFunction instead, and any
                    // other unlisted type, Length and Replace included, falls to the default
                    // throw.
                    throw new ArgumentException("Custom function can't be created by factory.");

                default:
                    throw new ArgumentOutOfRangeException("function");
            }
        }

        /// <summary>
        /// Creates the arithmetic expression.
        /// </summary>
        /// <param name="op">The op.</param>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public IArithmeticExpression MakeArithmeticExpression(Operator op, IExpression left, IExpression right, Utility.TypeInformation type)
        {
            // A null operand passes this check; any other implementation of IExpression is
            // rejected.
            Utility.ArgumentCheck.IsOfTypeOrNull<Expression>(left, "left");
            Utility.ArgumentCheck.IsOfTypeOrNull<Expression>(right, "right");

            // After the checks above, as returns either the same node or null, never a silently
            // dropped wrong type.
            return new ArithmeticExpression(op, left as Expression, right as Expression, type);
        }

        /// <summary>
        /// Creates the comparsion expression.
        /// </summary>
        /// <param name="compareKind">Kind of the compare.</param>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns></returns>
        public IComparisonExpression MakeComparsionExpression(ComparisonKind compareKind, IExpression left, IExpression right)
        {
            Utility.ArgumentCheck.IsOfTypeOrNull<Expression>(left, "left");
            Utility.ArgumentCheck.IsOfTypeOrNull<Expression>(right, "right");

            // Operands follow the same rule: null or an Expression subclass.
            return new ComparisonExpression(compareKind, left as Expression, right as Expression);
        }

        /// <summary>
        /// Creates the logical expression.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns></returns>
        public ILogicalExpression MakeLogicalExpression(LogicalConnector connector, IExpression left, IExpression right)
        {
            Utility.ArgumentCheck.IsOfTypeOrNull<Expression>(left, "left");
            Utility.ArgumentCheck.IsOfTypeOrNull<Expression>(right, "right");

            // The connector is not checked here; a value other than And or Or fails only at
            // evaluation or printing.
            return new LogicalExpression(connector, left as Expression, right as Expression);
        }

        /// <summary>
        /// Creates the null expression.
        /// </summary>
        /// <returns></returns>
        public INullExpression MakeNullExpression()
        {
            return new NullExpression();
        }

        /// <summary>
        /// Creates the text expression.
        /// </summary>
        /// <param name="textOperator">The text operator.</param>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns></returns>
        public ITextExpression MakeTextExpression(TextOperator textOperator, IExpression left, IExpression right)
        {
            Utility.ArgumentCheck.IsOfTypeOrNull<Expression>(left, "left");
            Utility.ArgumentCheck.IsOfTypeOrNull<Expression>(right, "right");

            return new TextExpression(textOperator, left as Expression, right as Expression);
        }

        /// <summary>
        /// Creates the unary expression.
        /// </summary>
        /// <param name="unaryOperator">The unary operator.</param>
        /// <param name="operand">The operator.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public IUnaryExpression MakeUnaryExpression(UnaryOperator unaryOperator, IExpression operand, Utility.TypeInformation type)
        {
            Utility.ArgumentCheck.IsOfTypeOrNull<Expression>(operand, "operand");

            return new UnaryExpression(unaryOperator, operand as Expression, type);
        }

        /// <summary>
        /// Creates the expression list expression.
        /// </summary>
        /// <param name="expressions">The expressions.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public IExpressionListExpression MakeExpressionList(IEnumerable<IExpression> expressions, Utility.TypeInformation type)
        {
            // The sequence is cast lazily; a wrong element type surfaces when
            // ExpressionListExpression enumerates it, not here.
            return new ExpressionListExpression(expressions.Cast<Expression>(), type);
        }

        /// <summary>
        /// Makes the when clause.
        /// </summary>
        /// <param name="when">The when.</param>
        /// <param name="result">The result.</param>
        /// <returns></returns>
        public IWhenClause MakeWhenClause(IExpression when, IExpression result)
        {
            Utility.ArgumentCheck.IsOfTypeOrNull<Expression>(when, "when");
            Utility.ArgumentCheck.IsOfTypeOrNull<Expression>(result, "result");

            // When clauses for simple and searched case expressions share the one nested
            // WhenClause type.
            return new SearchedCaseExpression.WhenClause(when as Expression, result as Expression);
        }

        /// <summary>
        /// Makes the searched case expression.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="whens">The whens.</param>
        /// <param name="elseExpression">The else.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public ISimpleCaseExpression MakeSimpleCaseExpresion(IExpression input, IEnumerable<IWhenClause> whens, IExpression elseExpression, Utility.TypeInformation type)
        {
            Utility.ArgumentCheck.IsOfTypeOrNull<Expression>(input, "input");
            Utility.ArgumentCheck.IsOfTypeOrNull<Expression>(elseExpression, "elseExpression");

            // The node is given the caller's result type.
            return new SimpleCaseExpression(input as Expression, whens.Cast<SearchedCaseExpression.WhenClause>(), elseExpression as Expression, type);
        }

        /// <summary>
        /// Makes the searched case expression.
        /// </summary>
        /// <param name="whens">The whens.</param>
        /// <param name="elseExpression">The else.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public ISearchedCaseExpression MakeSearchedCaseExpresion(IEnumerable<IWhenClause> whens, IExpression elseExpression, Utility.TypeInformation type)
        {
            Utility.ArgumentCheck.IsOfTypeOrNull<Expression>(elseExpression, "elseExpression");

            // As with the simple case, the node is given the caller's result type.
            return new SearchedCaseExpression(whens.Cast<SearchedCaseExpression.WhenClause>(), elseExpression as Expression, type);
        }

        /// <summary>
        /// Makes the custom function.
        /// </summary>
        /// <param name="function">The function.</param>
        /// <returns></returns>
        public IFunctionExpression MakeCustomFunction(IFunctionExpression function)
        {
            // Only a null function is rejected; its concrete type is left to
            // CustomFunctionExpression.
            Utility.ArgumentCheck.NotNull(function, "function");

            return new CustomFunctionExpression(function);
        }

        /// <summary>
        /// Makes the column expression.
        /// </summary>
        /// <returns></returns>
        public IColumnExpression MakeColumnExpression(SWQL.IPropertyReference value, Utility.TypeInformation type)
        {
            return new ColumnExpression(value, type);
        }

        public IColumnExpression MakeColumnExpression(SWQL.IPropertyReference value)
        {
            // Takes the column type from the property reference itself; value must not be null, or
            // this throws NullReferenceException.
            return MakeColumnExpression(value, value.Type);
        }

        /// <summary>
        /// Makes the is a expression.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns></returns>
        public IIsAExpression MakeIsAExpression(IExpression left, IExpression right)
        {
            // Unlike the other builders there is no type check; a non-Expression argument arrives
            // as null.
            return new IsAExpression(left as Expression, right as Expression);
        }

        #endregion
    }
}
