/*
 * Throws a ParserException for the first expression whose result type is still Void. This covers
 * aggregates, binary and unary operators, columns, constants, entity references, function calls
 * and parameters. Each override visits its children before checking the node itself, so the
 * innermost untyped expression is the one reported. Entity expressions inside FROM sources are
 * exempt.
 */
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Processor.PrePostConditions
{
    internal class AllExpressionsHaveResultTypes : DefaultSwqlExpressionVisitor
    {
        bool inSource = false;

        internal override void Visit(SourceExpression source)
        {
            inSource = true;
            base.Visit(source);
            inSource = false;
        }

        internal override void Visit(SelectStatement statement)
        {
            // The flag is kept so that a subquery inside a source has its own entity expressions
            // checked, and the exemption resumes after it.
            bool outerStatement = inSource;
            inSource = false;
            base.Visit(statement);
            inSource = outerStatement;
        }

        /// <summary>
        /// Only TypeInformation.Void fails; any other result type passes.
        /// </summary>
        private void CheckResultType(SwqlExpression expr)
        {
            if (expr.ResultType == TypeInformation.Void)
            {
                throw new ParserException(string.Format("Expression {0} still has void type", expr));
            }
        }

        internal override void Visit(AggregateExpression aggregateExpression)
        {
            // Children are checked first, so an untyped argument is reported before the aggregate
            // around it.
            base.Visit(aggregateExpression);
            CheckResultType(aggregateExpression);
        }

        internal override void Visit(BinaryExpression binary)
        {
            base.Visit(binary);
            CheckResultType(binary);
        }

        internal override void Visit(ColumnExpression column)
        {
            base.Visit(column);
            CheckResultType(column);
        }

        internal override void Visit(ConstantExpression literal)
        {
            base.Visit(literal);
            CheckResultType(literal);
        }

        internal override void Visit(EntityExpression entityExpression)
        {
            base.Visit(entityExpression);
            //properly do not have types...
            if (!inSource)
            {
                CheckResultType(entityExpression);
            }
        }

        internal override void Visit(FunctionCallExpression function)
        {
            base.Visit(function);
            CheckResultType(function);
        }

        internal override void Visit(ParameterExpression parameter)
        {
            base.Visit(parameter);
            CheckResultType(parameter);
        }

        internal override void Visit(UnaryExpression unary)
        {
            base.Visit(unary);
            CheckResultType(unary);
        }
    }
}
