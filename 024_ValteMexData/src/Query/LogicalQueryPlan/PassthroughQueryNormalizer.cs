/*
 * Copies a select statement into the form sent to a passthrough provider and records, in the
 * processing state, how each select column must be rebuilt from the provider's result. While
 * copying, function calls that the registry does not mark passthrough for every provider are
 * stripped down to their single argument; each select column is then compared with its copy.
 * Unchanged columns go into DirectMapping, while changed ones are rewritten and, when they were
 * function calls, get a FunctionMapping entry that reapplies the stripped functions to the
 * returned column; PassThroughQueryPlanGenerator reads both mappings.
 */
namespace ValteMex.Data.Query.LogicalQueryPlan
{
    using System;
    using System.Linq;

    using ValteMex.Data.Query.Expressions;
    using ValteMex.Data.Query.Processor;
    using ValteMex.Data.Query.Swql;
    using ValteMex.Data.SWQL;
    using ValteMex.Data.SWQL.AST;
    using ColumnExpression = ValteMex.Data.SWQL.AST.ColumnExpression;

    internal sealed class PassthroughQueryNormalizer : ParseTreeDuplicator
    {
        private readonly PreProcessorState queryProcessingState;
        private readonly IFunctionRegistry functionRegistry;

        private PassthroughQueryNormalizer(PreProcessorState queryProcessingState, IFunctionRegistry functionRegistry)
        {
            this.queryProcessingState = queryProcessingState;
            this.functionRegistry = functionRegistry;
        }

        internal static SelectStatement Normalize(SelectStatement selectStatement, PreProcessorState queryProcessingState, IFunctionRegistry functionRegistry)
        {
            if (selectStatement == null)
            {
                throw new ArgumentNullException("selectStatement");
            }

            if (queryProcessingState == null)
            {
                throw new ArgumentNullException("queryProcessingState");
            }

            var normalizer = new PassthroughQueryNormalizer(queryProcessingState, functionRegistry);
            return (SelectStatement)selectStatement.Accept(normalizer);
        }

        internal override SwqlExpression Visit(ColumnExpression column)
        {
            // The copied column already carries the stripped expression, because copying the
            // expression runs through Visit(FunctionCallExpression) below.
            var rootColumn = (ColumnExpression)base.Visit(column);

            if (ArePassthrough(column, rootColumn))
            {
                // Keyed by the original column's property, which is what the plan generator looks
                // up.
                queryProcessingState.PassThroughQueryState.DirectMapping.Add(column.PropertyRef);
            }
            else
            {
                // A non-entity result gets a fresh computed property with the same full name and
                // parent, typed by the remaining expression.
                if (rootColumn.Expression.ExpressionKind != ExpressionKind.Entity)
                {
                    rootColumn = new ColumnExpression(
                        rootColumn.Expression,
                        rootColumn.AliasDefined ? column.Alias : null,
                        new ComputedPropertyRef(rootColumn.PropertyRef.FullName) { ConceptualPropertyType = rootColumn.Expression.ResultType, Parent = rootColumn.PropertyRef.Parent },
                        null,
                        rootColumn.Expression.ResultType);
                }
                else
                {
                    // For an entity result no property is given, and in both branches the alias is
                    // kept only when the copy defines one.
                    rootColumn = new ColumnExpression(
                        rootColumn.Expression,
                        rootColumn.AliasDefined ? column.Alias : null,
                        null,
                        null,
                        rootColumn.Expression.ResultType);
                }

                // Avoid computed function select items in the passthrough queries.
                if (column.Expression is FunctionCallExpression)
                {
                    // Example: for F(x) AS n with F not passthrough, the copy is x AS n, and F(n)
                    // is recorded so F runs on the value the provider returns for n.
                    EntityExpression argumentExpression = new EntityExpression(
                        new QualifiedName(rootColumn.Alias),
                        null,
                        rootColumn.ResultType,
                        null,
                        rootColumn.PropertyRef,
                        null);
                    FunctionCallExpression recursiveFunctionExpression =
                        GetRecursiveFunctionCallExpression((FunctionCallExpression)column.Expression, argumentExpression);
                    queryProcessingState.PassThroughQueryState.FunctionMapping.Add(column.PropertyRef, recursiveFunctionExpression);
                }
            }

            return rootColumn;
        }

        /// <summary>
        /// Walks the chain of first parameters and puts argumentExpression in place of the
        /// innermost non-call argument, keeping only the first parameter at each level: F(G(x, y),
        /// z) becomes F(G(arg)). A call with no parameters is returned unchanged.
        /// </summary>
        private static FunctionCallExpression GetRecursiveFunctionCallExpression(FunctionCallExpression expression, EntityExpression argumentExpression)
        {
            if (expression.Parameters.Count > 0)
            {
                if (expression.Parameters[0].ExpressionKind == ExpressionKind.FunctionCall)
                {
                    var leafFunction = GetRecursiveFunctionCallExpression((FunctionCallExpression) expression.Parameters[0], argumentExpression);
                    return new FunctionCallExpression(expression.FunctionName, new[] { leafFunction }, expression.ResultType);
                }

                return new FunctionCallExpression(expression.FunctionName, new[] { argumentExpression }, expression.ResultType);
            }

            return expression;
        }

        /// <summary>
        /// A column counts as unchanged when its expression kind survived copying and, for function
        /// calls, the outer function name too; names are compared exactly, including case.
        /// </summary>
        private static bool ArePassthrough(ColumnExpression column, ColumnExpression clone)
        {
            if (column.Expression.ExpressionKind != clone.Expression.ExpressionKind)
            {
                return false;
            }

            if (column.Expression.ExpressionKind == ExpressionKind.FunctionCall &&
                clone.Expression.ExpressionKind == ExpressionKind.FunctionCall)
            {
                var left = column.Expression as FunctionCallExpression;
                var right = clone.Expression as FunctionCallExpression;

                return left.FunctionName == right.FunctionName;
            }

            return true;
        }

        internal override SwqlExpression Visit(FunctionCallExpression function)
        {
            if (!IsFunctionPassThrough(function.FunctionName))
            {
                // For other function invocation we eliminate the function and remove only the parameters.
                // this is done to extract the raw values from post processed functions.
                if (function.Parameters.Count == 1)
                {
                    // The argument is normalized as well, so directly nested stripped calls unwrap
                    // further: F(H(x)) becomes x when neither is passthrough.
                    return function.Parameters[0].Accept(this);
                }

                // Any count other than one, including zero, throws.
                throw new ParserException(string.Format("Function {0} has more than 1 arguments. Passthrough query normalization does not support this construct.", function.FunctionName));
            }

            // Passthrough calls are copied with their parameters, which are normalized in turn.
            return base.Visit(function);
        }

        /// <summary>
        /// True only when every provider in the state's list registers the function with
        /// passthrough support; an empty list makes every function passthrough. This reads the
        /// Providers list that PassThroughEvaluator.IdentifyDataProviders rebuilds.
        /// </summary>
        private bool IsFunctionPassThrough(string functionName)
        {
            foreach (var provider in this.queryProcessingState.Providers)
            {
                FunctionInfo functionInfo;
                if (!this.functionRegistry.GetFunction(provider, functionName, out functionInfo) || !functionInfo.SupportsPassthrough)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
