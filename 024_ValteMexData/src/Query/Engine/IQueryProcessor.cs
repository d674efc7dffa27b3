/*
 * Compiles a query string, within a given context, into an execution plan.
 */
using JetBrains.Annotations;

namespace ValteMex.Data.Query.Engine
{
    internal interface IQueryProcessor
    {
        [NotNull]IQueryExecutionPlan CompileQueryExecutionPlan([NotNull]string query, [NotNull]IQueryExecutionContext context);
    }
}
