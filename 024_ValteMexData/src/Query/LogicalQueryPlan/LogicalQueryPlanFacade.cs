/*
 * Chooses one of three plan builders for a SELECT statement and returns its plan. A schema-only
 * WITH clause is checked first; otherwise, if the pass-through check succeeds, the statement is
 * normalized and passed with the first provider to the pass-through builder; every other statement
 * goes to the general planner.
 */
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.LogicalQueryPlan
{
    /// <summary>
    /// This class can be used to generate a logical query plan.
    /// </summary>
    internal static class LogicalQueryPlanFacade
    {
        internal static QueryPlan GenerateLogicalQueryPlan(SelectStatement selectStatement, 
            IDataProviderCatalog dataProviderCatalog, Query.Processor.PreProcessorState preProcessorState)
        {
            QueryPlan queryPlan;
            // Membership is tested with a new instance, so the result depends on how
            // WithSchemaOnlyClause defines equality.
            bool isSchemaOnly = selectStatement.Withs.Contains(new WithSchemaOnlyClause());
            if (isSchemaOnly)
            {
                queryPlan = SchemaOnlyQueryPlanGenerator.GenerateQueryPlan(selectStatement);
            }
            else if (PassThroughEvaluator.CanExecuteUsingPassThrough(dataProviderCatalog,preProcessorState, selectStatement, true))
            {
                var normalizedStatement = PassthroughQueryNormalizer.Normalize(selectStatement,
                                                                               preProcessorState,
                                                                               dataProviderCatalog);

                // Both the original and the normalized statement are passed on, and only the first
                // provider in the pre-processor state is given to the builder.
                queryPlan = PassThroughQueryPlanGenerator.GenerateQueryPlan(selectStatement,
                                                                            normalizedStatement,
                                                                            preProcessorState.Providers[0], preProcessorState);
            }

            else
            {
                queryPlan = QueryPlanGenerator.GenerateLogicalQueryPlan(selectStatement, dataProviderCatalog, preProcessorState);
            }

            return queryPlan;
        }

    }
}
