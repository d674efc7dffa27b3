/*
 * Times a record-count query over a set number of runs and reduces the timings to statistics that
 * are checked against warning and failure thresholds. RunQuery runs the query NoOfIteration times,
 * collects the elapsed milliseconds and returned counts, and passes them to
 * QueryStatistics.Create. Any exception produces an error result that is marked as a failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.DALs;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.DatabaseConnection
{
    internal class LatencySql
    {
        private static readonly Log Log = new Log();

        public string Query { get; set; }
        public int WarningThreshold { get; set; }
        public int FailureThreshold { get; set; }
        public int NoOfIteration { get; set; }

        public QueryStatistics RunQuery()
        {
            var s = new Stopwatch();

            try
            {
                var ds = new List<long>(NoOfIteration);
                var rs = new List<int>(NoOfIteration);
                for (var i = 0; i < NoOfIteration; i++)
                {
                    // Resetting before Start makes each entry measure a single call rather than a
                    // running total.
                    s.Reset();
                    s.Start();
                    var recordSet = DatabaseInfoDAL.GetCountOfRecords(Query);
                    s.Stop();
                    ds.Add(s.ElapsedMilliseconds);
                    rs.Add(recordSet);
                }

                // When NoOfIteration is zero the lists are empty, so Average inside Create throws
                // and the catch returns the error result.
                return QueryStatistics.Create(ds, rs, new Tuple<int, int>(WarningThreshold, FailureThreshold));
            }
            catch (Exception ex)
            {
                Log.Error($"Query '{Query}' failed.", ex);
                return QueryStatistics.CreateError();
            }
        }
    }

    internal class QueryStatistics
    {
        public long Avg { get; set; }
        public long Min { get; set; }
        public long Max { get; set; }
        public int Rows { get; set; }
        public int WarningThreshold { get; set; }
        public int FailureThreshold { get; set; }
        public bool IsWarning { get; set; }
        public bool IsFailure { get; set; }
        public bool ErrorDuringExecution { get; set; }

        public static QueryStatistics Create(IEnumerable<long> processingTimes, IEnumerable<int> rows, Tuple<int, int> thresholds)
        {
            if (processingTimes == null)
                throw new ArgumentNullException(nameof(processingTimes));
            if (rows == null)
                throw new ArgumentNullException(nameof(rows));

            // The cast truncates Avg, while Rows is rounded. For example, times 10, 11 and 12 give
            // Avg 11, Min 10 and Max 12, and counts 4 and 5 give Rows 4, because Math.Round rounds
            // the 4.5 midpoint to the even value.
            var sred = new QueryStatistics
            {
                Avg = (long) processingTimes.Average(), Min = processingTimes.Min(), Max = processingTimes.Max(),
                Rows = (int) Math.Round(rows.Average(), 0)
            };
            if (thresholds != null)
            {
                sred.WarningThreshold = thresholds.Item1;
                sred.FailureThreshold = thresholds.Item2;
                // The thresholds are inclusive and checked independently. With warning 500 and
                // failure 1000, an Avg of 1000 sets both flags and an Avg of 700 sets only
                // IsWarning.
                sred.IsWarning = sred.Avg >= thresholds.Item1;
                sred.IsFailure = sred.Avg >= thresholds.Item2;
            }

            return sred;
        }

        public static QueryStatistics CreateError()
        {
            // Timings stay at zero, and IsFailure is set so that callers checking that flag also
            // see an execution error as a failure.
            return new QueryStatistics {ErrorDuringExecution = true, IsFailure = true};
        }
    }
}
