/*
 * Schedules the daily product catalog check with Quartz. Schedule reads the UTC time of day from
 * the settings provider and builds the ProductCatalogCheckerJob and a daily trigger. It stores the
 * checker in the scheduler context under the interface's full name, which is the key the job reads
 * back, and then schedules the pair. Any failure is logged and swallowed, and the check is left
 * unscheduled.
 */
using Quartz;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.SystemInfoCollector;
using ValteMex.Administration.Utils.Scheduling;
using System;

namespace ValteMex.Administration.ProductCatalog
{
    public class ProductCatalogUpdateScheduler : IProductCatalogUpdateScheduler
    {
        private const string CatalogJobName = "ProductCatalogCheckJob";
        private const string CatalogTriggerName = "ProductCatalogCheckTrigger";

        private readonly IProductCatalogChecker productCatalogChecker;
        private readonly IOrionSettingsProvider orionSettingsProvider;
        private readonly ILogger log;
        private readonly IQuartz quartz;

        public ProductCatalogUpdateScheduler(IProductCatalogChecker productCatalogChecker, IOrionSettingsProvider orionSettingsProvider,
            ILoggerFactory loggerFactory, IQuartz quartz)
        {
            Require.NotNull(productCatalogChecker, "productCatalogChecker");
            Require.NotNull(orionSettingsProvider, "orionSettingsProvider");
            Require.NotNull(loggerFactory, "loggerFactory");
            Require.NotNull(quartz, "quartz");

            this.productCatalogChecker = productCatalogChecker;
            this.orionSettingsProvider = orionSettingsProvider;
            this.quartz = quartz;
            log = loggerFactory.Create(this);
        }

        public void Schedule(IScheduler scheduler)
        {
            try
            {
                TimeSpan catalogCheckStartTime = GetCatalogCheckStartTime();

                IJobDetail catalogChecker = quartz.CreateJob<ProductCatalogCheckerJob>(CatalogJobName);
                // Only the Hours and Minutes parts are used. A setting of 03:15:40 fires at 03:15,
                // and 1.02:30 fires at 02:30 because the day part is dropped.
                ITrigger catalogCheckerTrigger = quartz.CreateAndStartDailyTrigger(CatalogTriggerName, catalogCheckStartTime.Hours, catalogCheckStartTime.Minutes);
                // The checker has to be in the context before the trigger fires; otherwise the job
                // finds nothing and does nothing.
                scheduler.Context.Put(typeof(IProductCatalogChecker).FullName, productCatalogChecker);
                scheduler.ScheduleJob(catalogChecker, catalogCheckerTrigger);
                // Quartz returns null here when the trigger has no further fire time, and the null
                // is logged as it is.
                DateTimeOffset? nextFireTime = catalogCheckerTrigger.GetNextFireTimeUtc();
                log.Info(string.Format("{0} is scheduled, next fire time is: {1} UTC", CatalogJobName, nextFireTime));
            }
            catch (Exception e)
            {
                log.Error("Error when creating ProductCatalogCheckJob job", e);
            }
        }

        private TimeSpan GetCatalogCheckStartTime()
        {
            TimeSpan productCatalogCheckTimeUtc = orionSettingsProvider.GetProductCatalogCheckTimeUtc();
            log.Info(string.Format("ScheduledTime for {0} job set to: {1} from Orion settings", CatalogJobName, productCatalogCheckTimeUtc));

            return productCatalogCheckTimeUtc;
        }
    }
}
