using ValteMex.Data.Query.Expressions;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.SWQL;
using System.Collections.Generic;
using System;

namespace ValteMex.Data.Query.Processor
{
    using ValteMex.Data.Query.Swql;
    using ValteMex.Data.Utility;

    /// <summary>
    /// Removes constants from the group by clause because they are meaningless and cause certain drivers to choke.
    /// Since this has to analyze the select clause a bit, we might as well handle the TOP clause as well since it
    /// is required by aggregate queries running on SqlServer.
    /// </summary>
    internal class GroupByConstantsRewriter : ParseTreeDuplicator, IPreProcessorStep
    {
        public GroupByConstantsRewriter(IFunctionRegistry functionRegistry)
        {
            if (functionRegistry == null)
            {
                throw new ArgumentNullException("functionRegistry");
            }
            this.functionRegistry = functionRegistry;
        }

        /// <summary>
        /// No checks at this point.
        /// </summary>
        public void CheckPreConditions(SelectStatement processedStatement)
        {
        }

        /// <summary>
        /// No checks yet.
        /// </summary>
        public void CheckPostConditions(SelectStatement processedStatement)
        {
        }


        public SelectStatement Process(SelectStatement statement, PreProcessorState state)
        {
            currentState = state;
            return (SelectStatement) statement.Accept(this);
        }

        /// <summary>
        /// GROUP BY must be handled before SELECT, because the GROUP BY visit sets the flag that
        /// the SELECT visit reads to add TOP 1.
        /// </summary>
        protected override IEnumerable<StatementPiece> GetProcessingOrder()
        {
            yield return StatementPiece.GroupBy;
            yield return StatementPiece.Select;
            yield return StatementPiece.From;
            yield return StatementPiece.Union;
        }

        internal override SwqlExpression Visit(SelectStatement statement)
        {
            if (currentStatement != null)
            {
                // this is a sub-query, and ProcessSubqueries has already run.
                PreProcessorState subQueryState = currentState.SubQueries[statement.Tag];
                var visitor = new GroupByConstantsRewriter(functionRegistry);
                return visitor.Process(statement, subQueryState);
            }

            currentStatement = statement;
            try
            {
                return base.Visit(statement);
            }
            finally
            {
                currentStatement = null;
            }
        }

        internal override SwqlExpression Visit(GroupByClause groupByClause)
        {
            // Look for constants in the group by expressions.  Getting rid of these should be safe.
            bool constantsFound = false;
            // A set whose expressions were all constants remains as an empty set; only the
            // single-set case below is cleaned up.
            var newGroupingSets = new List<GroupingSet>(groupByClause.GroupingSets.Count);
            foreach (var originalGroupingSet in groupByClause.GroupingSets)
            {
                var newExpressions = new List<SwqlExpression>(originalGroupingSet.Expressions.Count);
                foreach (var expression in originalGroupingSet.Expressions)
                {
                    if (expression.ExpressionKind == ExpressionKind.Constant)
                    {
                        constantsFound = true;
                        continue;
                    }
                    newExpressions.Add(expression);
                }
                newGroupingSets.Add(new GroupingSet(newExpressions));
            }

            if (constantsFound)
            {
                // Only a single grouping set emptied by the removal is handled; with several sets
                // any empty ones are kept.
                if (newGroupingSets.Count == 1 && newGroupingSets[0].Expressions.Count == 0)
                {
                    // we have gotten rid of all the group by expressions.
                    if (AggregateExpressionFinder.ContainsAggregates(currentStatement))
                    {
                        // This is an aggregate functions query.  Since we have removed all the group by properties,
                        // just clear all these groups and leave it to the driver to fashion up the semantics.
                        // This cleanup fixes some sqlserver bugs.
                        newGroupingSets.Clear();
                    }
                    else
                    {
                        // this is not an aggregate functions query, so we can not use the no-op group by.
                        if (!currentStatement.SelectClause.TopDefined)
                        {
                            isGroupByToBeReplacedWithTop = true;
                            newGroupingSets.Clear();
                        }
                    }
                }
                // HAVING is kept even when every grouping set was removed.
                groupByClause = new GroupByClause(newGroupingSets, groupByClause.Having);
            }
            return groupByClause;
        }

        internal override SwqlExpression Visit(SelectClause select)
        {
            if (isGroupByToBeReplacedWithTop)
            {
                // DISTINCT and the columns are kept; only TOP 1 is added.
                select = new SelectClause(
                    new TopExpression(ConstantExpression.Make(ValteMex.Data.SWQL.ValueType.Int, "1", TypeInformation.Int32)),
                    select.Distinct,
                    select.Columns);
            }
            return base.Visit(select);
        }

        private readonly IFunctionRegistry functionRegistry;

        // "global" data for the current processing step.
        private PreProcessorState currentState;
        private SelectStatement currentStatement;
        private bool isGroupByToBeReplacedWithTop;
    }
}
