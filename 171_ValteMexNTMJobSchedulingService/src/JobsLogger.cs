using ValteMex.JobEngine;
using ValteMex.Logging;

namespace ValteMex.NTM.JobSchedulingService
{
    /// <summary>
    /// Writes what a scheduled job will run, and when, to the service's log.
    /// </summary>
    internal class JobsLogger
    {
        private readonly Log log = new Log();

        public void LogJob(ScheduledJob job)
        {
            this.log.InfoFormat("Scheduling job {0} ({1}): frequency {2}, cron '{3}', initial wait {4}, one-shot {5}, notification address {6}",
                job.Job?.TypeName, job.State, job.Frequency, job.CronExpression, job.InitialWait, job.IsOneShot, job.NotificationAddress);
        }
    }
}
