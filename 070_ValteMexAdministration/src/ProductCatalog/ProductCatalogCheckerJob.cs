/*
 * Quartz job that fetches the checker stored in the scheduler context under the interface's full
 * name and runs TryLoadNewCatalog; it does nothing when none is found.
 */
using Quartz;
using Quartz.Util;

namespace ValteMex.Administration.ProductCatalog
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class ProductCatalogCheckerJob : IJob
    {
        public void Execute(IJobExecutionContext context)
        {
            (context.Scheduler.Context.Get(typeof(IProductCatalogChecker).FullName) as IProductCatalogChecker)?.TryLoadNewCatalog();
        }
    }
}
