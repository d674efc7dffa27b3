using System;
using System.Collections.Generic;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor
{
    // Removes the function from the columns of subqueries that are not union operands
    // and applies it instead to the outer columns that reference those subquery columns.
    internal class SubqueryFunctionRemover : ParseTreeDuplicator, IPreProcessorStep
    {
        private PreProcessorState state;
        private readonly bool inSubquery;

        private bool processingSelect;
        private bool processingUnion;
        private SelectStatement statement;
        public string FunctionToRemove { get; set; }

        protected override IEnumerable<StatementPiece> GetProcessingOrder()
        {
            return new[]
            {
                StatementPiece.Select,
                StatementPiece.From,
                StatementPiece.Where,
                StatementPiece.GroupBy,
                StatementPiece.OrderBy,
                StatementPiece.Return,
                StatementPiece.Union,
                StatementPiece.With
            };
        }

        public SubqueryFunctionRemover()
        {
        }

        private SubqueryFunctionRemover(PreProcessorState state, string functionToRemove, bool inSubquery = false)
        {
            this.state = state;
            FunctionToRemove = functionToRemove;
            this.inSubquery = inSubquery;
        }

        // Visit select statements.
        internal override SwqlExpression Visit(SelectStatement selectStatement)
        {
            if (processingSelect)
            {
                // A nested select gets its own remover with that subquery's state; it counts as
                // inside a subquery unless it is reached as a union operand, so union operands
                // keep their function calls.
                var functionRemover = new SubqueryFunctionRemover(state.SubQueries[selectStatement.Tag], FunctionToRemove, inSubquery || !processingUnion);

                return selectStatement.Accept(functionRemover);
            }

            // Only the outermost statement handled by this instance is recorded; column lookups
            // resolve subquery aliases against its FROM clause.
            statement = selectStatement;

            processingSelect = true;
            try
            {
                return base.Visit(selectStatement);
            }
            finally
            {
                processingSelect = false;
            }
        }

        internal override SwqlExpression Visit(ColumnExpression column)
        {
            var result = (ColumnExpression)base.Visit(column);

            var subqueryRef = column.PropertyRef as SubQueryPropertyRef;
            if (subqueryRef != null)
            {
                var computedRef = subqueryRef.TargetPropertyRef as ComputedPropertyRef;
                if (computedRef != null)
                {
                    // The cast assumes every source found for the alias is an aliased expression;
                    // sources that are not select statements are left alone.
                    var subquery = ((IAliasedExpression)statement.FromClause.GetSourceForAlias(subqueryRef.Parent.Alias)).Expression as SelectStatement;
                    ColumnExpression subColumn;
                    if (subquery != null && subquery.SelectClause.GetItemWithAlias(computedRef.Alias, out subColumn))
                    {
                        // If the subquery column is a call of the function to remove,
                        // apply that function to the outer column instead.
                        var expr = subColumn.Expression as FunctionCallExpression;
                        if (expr != null && expr.FunctionName.Equals(FunctionToRemove, StringComparison.OrdinalIgnoreCase))
                        {
                            // The new column keeps the visited column's alias and wraps the
                            // visited reference, e.g. a subquery column MAX(x) read as s.c
                            // becomes MAX(s.c) outside while the subquery yields plain x.
                            return new ColumnExpression(result, new FunctionCallExpression(FunctionToRemove, new[] { result.Expression }));
                        }
                    }
                }
            }

            return result;
        }

        // Visit unions and set processing union flag if yes.
        internal override SwqlExpression Visit(UnionClause unionClause)
        {
            // The flag is read when nested selects are visited, so it must be cleared even if
            // visiting throws.
            processingUnion = true;
            try
            {
                return base.Visit(unionClause);
            }
            finally
            {
                processingUnion = false;
            }
        }

        internal override SwqlExpression Visit(FunctionCallExpression function)
        {
            // If we are inside a subquery that is not a union operand
            // and the function is the function to remove with one parameter then visit its parameter.
            if (inSubquery && function.FunctionName.Equals(FunctionToRemove, StringComparison.OrdinalIgnoreCase) && function.Parameters.Count == 1)
            {
                return function.Parameters[0].Accept(this);
            }

            return base.Visit(function);
        }

        public void CheckPreConditions(SelectStatement processedStatement)
        {
        }

        public SelectStatement Process(SelectStatement selectStatement, PreProcessorState preProcessorState)
        {
            if (selectStatement == null)
            {
                throw new ArgumentNullException("selectStatement");
            }

            if (preProcessorState == null)
            {
                throw new ArgumentNullException("preProcessorState");
            }

            state = preProcessorState;

            var result = (SelectStatement)selectStatement.Accept(this);

            // Any rewrite yields a new tree, and the restart flag makes the preprocessor run its
            // steps again over it.
            if (!ReferenceEquals(result, selectStatement))
            {
                state.Restart = true;

                // Duplicate the new parse tree so that property references are updated for the new entity references
                result = (SelectStatement)result.Accept(new ParseTreeDuplicatorNoState());
            }

            return result;
        }

        public void CheckPostConditions(SelectStatement processedStatement)
        {
        }
    }
}
