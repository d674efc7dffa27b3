/*
 * Runs the time series update for packages. The one-argument overload forwards to the two-argument
 * one, so both paths share a single implementation, which logs a start message through a static
 * logger.
 */
namespace ValteMex.Packaging.Core.PostActions.TimeSeries
{
    using ValteMex.Database.TimeSeries.Contracts;
    using ValteMex.Packaging.Contract;
    using ValteMex.Logging;

    public class TimeSeriesManager
    {
        private static  Log log = new Log();

        public void UpdateTimeSeries(UpdateTimeSeriesContext context)
        {
            // NullProgressReporter.Instance stands in for a reporter, so callers with no progress
            // display can use the full overload.
            UpdateTimeSeries(context, NullProgressReporter.Instance);
        }

        /// <param name="context">Timeseries operations context.</param>
        /// <param name="progressReporter">Supplier of the progress reporting.</param>
        public void UpdateTimeSeries(UpdateTimeSeriesContext context, IProgressReporter progressReporter)
        {
            log.Info("Starting timeseries update for packages ...");
        }
    }
}
