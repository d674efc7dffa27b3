/*
 * Rewrites GROUP BY grouping sets by peeling single-argument injective function calls off each
 * grouping expression; for example, Lower(Name) becomes Name. Process stores the state and visits
 * the statement. A nested select is handed to a new instance with the sub-state found under its
 * Tag in SubQueries. Grouping sets that need no change are returned as the same object.
 */
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor
{
    using System.Collections.Generic;

    using ValteMex.Data.Query.Expressions;
    using ValteMex.Data.Query.Swql;
    using ValteMex.Data.SWQL;
    using ValteMex.Data.Utility;

    /// <summary>
    /// In SWQL one can make queries like: SELECT count(Name) as Rows, Name from Foo Group By Lower(Name)
    /// which in standard SQL would be interpreted as Group By 'Name', not 'Lower(Name)'. This preprocessor removes
    /// such injective functions from group by statements.
    /// </summary>
    internal class GroupByFunctionCallRemover : ParseTreeDuplicator, IPreProcessorStep
    {
        /// <summary>
        /// Supplies function definitions, whose IsInjective flag decides which calls may be
        /// removed.
        /// </summary>
        private readonly IDataProviderCatalog catalog;

        /// <summary>
        /// False until the first SelectStatement is visited; after that, every select reached is
        /// nested.
        /// </summary>
        private bool processingSelect;

        /// <summary>
        /// The top-level statement, saved and restored around nested processing.
        /// </summary>
        private SelectStatement currentSelect;

        private PreProcessorState state;

        public GroupByFunctionCallRemover(IDataProviderCatalog catalog)
        {
            ArgumentCheck.NotNull(catalog, "catalog");
            this.catalog = catalog;
        }

        public void CheckPostConditions(SelectStatement processedStatement)
        {
        }

        public void CheckPreConditions(SelectStatement processedStatement)
        {
        }

        public SelectStatement Process(SelectStatement statement, PreProcessorState state)
        {
            ArgumentCheck.NotNull(statement, "statement");
            ArgumentCheck.NotNull(state, "state");
            this.state = state;
            return statement.Accept(this) as SelectStatement;
        }

        internal override SwqlExpression Visit(SelectStatement statement)
        {
            // Visiting SelectStatement means embedded subquery, which was pre-processed
            // by ProcessSubqueries method
            if (processingSelect)
            {
                // The nested statement's state must already be registered under its Tag.
                var subState = state.SubQueries[statement.Tag];
                var visitor = new GroupByFunctionCallRemover(catalog);
                var savedCurrentSelect = this.currentSelect;
                var res = visitor.Process(statement, subState);
                this.currentSelect = savedCurrentSelect;
                return res;
            }
            else
            {
                // This happens only once
                processingSelect = true;
                // Only the first select reached sets the top-level statement.
                currentSelect = statement;
            }

            return base.Visit(statement);
        }

        internal override SwqlExpression Visit(GroupingSet groupingSet)
        {
            var anyFunctionCall = false;

            var stripped = new List<SwqlExpression>(groupingSet.Expressions.Count);
            foreach (var expr in groupingSet.Expressions)
            {
                var newExpr = StripInjectiveFunctionCalls(expr);
                stripped.Add(newExpr);
                // A different object means at least one call was peeled off this expression.
                anyFunctionCall |= !ReferenceEquals(expr, newExpr);
            }

            // Returning the original grouping set keeps the duplicated tree sharing unchanged
            // nodes.
            return anyFunctionCall ? new GroupingSet(stripped) : groupingSet;
        }

        /// <summary>
        /// Peels nested layers one at a time: Lower(Upper(Name)) becomes Name when both functions
        /// are injective. The loop stops at the first call that is not injective or that takes
        /// other than one parameter, and returns that call with its arguments untouched. Non-call
        /// expressions are returned as they are.
        /// </summary>
        private SwqlExpression StripInjectiveFunctionCalls(SwqlExpression expression)
        {
            while (expression.ExpressionKind == ExpressionKind.FunctionCall)
            {
                var fCallExpr = (FunctionCallExpression)expression;
                // The definition is looked up in the catalog by the call's function name.
                var funcDef = this.catalog.GetFunction(fCallExpr.FunctionName);
                if (!funcDef.IsInjective)
                {
                    break;
                }

                // Only single-argument calls are peeled; calls with none or with several
                // parameters stop the loop.
                if (fCallExpr.Parameters.Count != 1)
                {
                    break;
                }
                expression = fCallExpr.Parameters[0];
            }

            return expression;
        }
    }
}
