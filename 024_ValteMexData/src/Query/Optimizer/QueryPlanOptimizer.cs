/*
 * Optimizes a logical query plan in place by running relation elimination over it, then logs the
 * resulting plan when debug logging is on.
 */
using log4net;
using ValteMex.Data.Query;
using ValteMex.Data.Query.LogicalQueryPlan;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;
using ValteMex.Logging;

namespace ValteMex.Data.Query.Optimizer
{
    internal static class QueryPlanOptimizer
    {
        private static readonly Log log = new Log();

        internal static void Optimize(QueryPlan logicalQueryPlan)
        {
	        var reprojection = new RelationElimination();
	        reprojection.ProcessQueryPlan(logicalQueryPlan);
	        DumpQueryPlan(logicalQueryPlan, "After RelationElimination");
        }

        private static void DumpQueryPlan(QueryPlan queryPlan, string title)
        {
            // Skips building the plan dump when debug output is off.
            if (log.IsDebugEnabled)
            {
                log.Debug(title);
                log.Debug(LogicalQueryPlanUtils.DumpQueryPlan(queryPlan));
            }
        }
    }
}
