/*
 * Writes page load timings as rows of NetFlowPageLoadStats, either on the caller's thread or on a
 * thread-pool thread. The async path packs the arguments into a private PageLoadStat object and
 * queues it. The worker unpacks it and calls the synchronous method. Database and queueing errors
 * are logged and not rethrown.
 */
using ValteMex.Data.SQL;
using System;
using System.Data.SqlClient;
using System.Threading;
using ValteMex.Logging;
using ValteMex.Orion.Common;

namespace ValteMex.Netflow.Common
{
    public static class NetFlowPageLoadStatsDAL
    {
        private static readonly Log log = new Log();

        public enum StatType
        {
            /// <summary>
            /// Stored as its integer value: ClassicCharts is 1 and CoreCharts is 2.
            /// </summary>
            ClassicCharts = 1,
            CoreCharts
        }

        public static void LogPageLoadStatistic(DateTime timeStamp, string pageUrl, string pageTitle, StatType statType, double loadTime)
        {
            log.DebugFormat("Logging page load statistic, URL={0}, Title={1}, Load time={2}", pageUrl, pageTitle, loadTime);
            // A null or empty URL is skipped after the debug log, so no row is written.
            if(string.IsNullOrEmpty(pageUrl))
                return;

            const string query = @"INSERT INTO [dbo].[NetFlowPageLoadStats] ([TimeStamp], [PageUrl], [PageTitle], [LoadTime], [StatType])
VALUES (@TimeStamp, @PageUrl, @PageTitle, @LoadTime, @StatType)";

            try
            {
                using (var cmd = SqlHelper.GetTextCommand(query))
                {
                    cmd.Parameters.AddWithValue("@TimeStamp", timeStamp);
                    cmd.Parameters.AddWithValue("@PageUrl", pageUrl);
                    cmd.Parameters.AddWithValue("@PageTitle", pageTitle);
                    // The cast truncates toward zero, so a load time of 1234.9 is stored as 1234.
                    cmd.Parameters.AddWithValue("@LoadTime", (int)loadTime);
                    cmd.Parameters.AddWithValue("@StatType", (int)statType);

                    SqlHelper.ExecuteNonQuery(cmd);
                }
            }
            catch (Exception ex)
            {
                // A failed write is only logged, and the statistic is dropped.
                log.ErrorFormat("Exception caught during logging of page load statistics. {0}", ex);
            }
        }

        public static void LogPageLoadStatisticAsync(DateTime timeStamp, string pageUrl, string pageTitle, StatType statType, double loadTime)
        {
            // WaitCallback takes a single object, so all the arguments are bundled here.
            var psParams = new PageLoadStat(timeStamp, pageUrl, pageTitle, statType, loadTime);
            try
            {
                // Returns once the work is queued. The insert runs later on a pool thread, and its
                // outcome is not reported back.
                ThreadPool.QueueUserWorkItem(LogPageLoadStatisticInThread, psParams);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Exception caught during logging of page load statistics. {0}", ex);
            }
        }

        private static void LogPageLoadStatisticInThread(object state)
        {
            // Any state that is not a PageLoadStat is ignored.
            PageLoadStat psParams = state as PageLoadStat;
            if (psParams != null)
            {
                LogPageLoadStatistic(psParams.TimeStamp, psParams.PageUrl, psParams.PageTitle, psParams.StatType, psParams.LoadTime);
            }
        }

        /// <summary>
        /// Immutable carrier for one statistic, passed from the queueing call to the pool thread.
        /// </summary>
        private class PageLoadStat
        {
            public DateTime TimeStamp { get; private set; }
            public string PageUrl { get; private set; }
            public string PageTitle { get; private set; }
            public double LoadTime { get; private set; }
            public StatType StatType { get; private set; }

            public PageLoadStat(DateTime timeStamp, string pageUrl, string pageTitle, StatType statType, double loadTime)
            {
                TimeStamp = timeStamp;
                PageUrl = pageUrl;
                PageTitle = pageTitle;
                LoadTime = loadTime;
                StatType = statType;
            }
        }
    }
}
