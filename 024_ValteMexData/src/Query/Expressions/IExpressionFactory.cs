/*
 * Builds query-model expression nodes, with one maker per node kind. The arithmetic, unary,
 * function, list, case, column and scalar makers take the result TypeInformation from the caller.
 * The comparison, logical, text, IsA and null makers take none, so those nodes get their Type from
 * the implementation.
 */
using System.Collections.Generic;
using ValteMex.Data.SWQL;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    public interface IExpressionFactory
    {
        IScalarExpression<T> MakeScalarExpression<T>(T value, TypeInformation type);

        /// <summary>
        /// params lets callers pass the arguments inline or as an array, including none at all.
        /// </summary>
        IFunctionExpression MakeFunctionExpression(
            FunctionExpressionType function,
            TypeInformation type, params IExpression[] arguments);

        IArithmeticExpression MakeArithmeticExpression(Operator op, IExpression left, IExpression right,
                                                       TypeInformation type);

        IComparisonExpression MakeComparsionExpression(ComparisonKind compareKind, IExpression left, IExpression right);

        ILogicalExpression MakeLogicalExpression(LogicalConnector connector, IExpression left, IExpression right);

        INullExpression MakeNullExpression();

        ITextExpression MakeTextExpression(TextOperator textOperator, IExpression left, IExpression right);

        IUnaryExpression MakeUnaryExpression(UnaryOperator unaryOperator, IExpression operand, TypeInformation type);

        IExpressionListExpression MakeExpressionList(IEnumerable<IExpression> expressions, TypeInformation type);

        IWhenClause MakeWhenClause(IExpression when, IExpression result);

        ISimpleCaseExpression MakeSimpleCaseExpresion(IExpression input, IEnumerable<IWhenClause> whens,
                                                      IExpression elseExpression, TypeInformation type);

        ISearchedCaseExpression MakeSearchedCaseExpresion(IEnumerable<IWhenClause> whens,
                                                          IExpression elseExpression,
                                                          TypeInformation type);

        /// <summary>
        /// Takes an existing function expression and returns one; unlike MakeFunctionExpression it
        /// has no FunctionExpressionType or TypeInformation parameter.
        /// </summary>
        IFunctionExpression MakeCustomFunction(IFunctionExpression func);
        /// <summary>
        /// Of the two column overloads, this one fixes the node's type from the caller, while the
        /// next takes only the property reference.
        /// </summary>
        IColumnExpression MakeColumnExpression(IPropertyReference value, TypeInformation type);

        IColumnExpression MakeColumnExpression(IPropertyReference value);
        IIsAExpression MakeIsAExpression(IExpression left, IExpression right);
    }
}
