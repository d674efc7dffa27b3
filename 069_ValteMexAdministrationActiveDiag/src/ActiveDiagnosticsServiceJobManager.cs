/*
 * Builds a Quartz scheduler when constructed and puts this instance into the scheduler context, so
 * the jobs can reach the logger, the data access and the proxy provider. Start schedules three
 * daily cron jobs in the ADS group before it starts the scheduler: a database clean at 00:00, a
 * topology clean at 00:02 and a test run at a time read from configuration. Dispose shuts the
 * scheduler down and waits for running jobs to finish.
 */
using System;
using Quartz;
using Quartz.Impl;

using ValteMex.Administration.ActiveDiagnosticsService.Jobs;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.ActiveDiagnosticsService
{
    public sealed class ActiveDiagnosticsServiceJobManager : IActiveDiagnosticsServiceJobManager, IDisposable
    {
        private readonly IScheduler scheduler;

        public ILogger Log { get; private set; }
        public IActiveDiagnosticsServiceDataAccess DataAccess { get; private set; }
        public IProxyProvider ProxyProvider { get; private set; }

        /// <summary>
        /// Jobs are added before the scheduler starts. If CreateJobs fails partway, Start still
        /// starts the scheduler with whichever jobs were already scheduled.
        /// </summary>
        public void Start()
        {
            CreateJobs();
            scheduler.Start();
        }

        public ActiveDiagnosticsServiceJobManager(Func<Type, ILogger> loggerFactory, IActiveDiagnosticsServiceDataAccess dataAccess, IProxyProvider proxyProvider)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(dataAccess, nameof(dataAccess));
            Require.NotNull(proxyProvider, nameof(proxyProvider));

            Log = loggerFactory.Invoke(GetType());
            DataAccess = dataAccess;
            ProxyProvider = proxyProvider;

            scheduler = new StdSchedulerFactory().GetScheduler();
            // The manager must be in the context before any job fires, because each job reads it
            // back through BaseJob.GetManager and does nothing if it is absent.
            scheduler.Context.Put(BaseJob.JobManagerName, this);
        }

        public void Dispose()
        {
            if (scheduler != null && !scheduler.IsShutdown)
            {
                // Shutdown(true) blocks until executing jobs complete. The IsShutdown check stops
                // a second Dispose call from shutting the scheduler down again.
                scheduler.Shutdown(true);
            }
        }

        private void CreateJobs()
        {
            // One try covers all three registrations, so an exception from an earlier one skips
            // the later ones and is only logged.
            try
            {
                var cleanDbJob = JobBuilder.Create<CleanDbJob>()
                    .WithIdentity("CleanDbJob", "ADS")
                    .Build();
                var cleanDbTrigger = TriggerBuilder.Create()
                    .WithIdentity("CleanDbTrigger", "ADS")
                    .StartNow()
                    .WithSchedule(CronScheduleBuilder.DailyAtHourAndMinute(0, 0))
                    .Build();
                scheduler.ScheduleJob(cleanDbJob, cleanDbTrigger);
                Log.Info($"CleanDbJob is scheduled");

                var cleanTopologyDbJob = JobBuilder.Create<CleanTopologyDbJob>()
                    .WithIdentity("CleanTopologyDbJob", "ADS")
                    .Build();
                var cleanTopologyDbTrigger = TriggerBuilder.Create()
                    .WithIdentity("CleanTopologyDbTrigger", "ADS")
                    .StartAt(DateTimeOffset.Now.AddMinutes(2))
                    .WithSchedule(CronScheduleBuilder.DailyAtHourAndMinute(0, 2))
                    .Build();
                scheduler.ScheduleJob(cleanTopologyDbJob, cleanTopologyDbTrigger);
                Log.Info($"CleanTopologyDbJob is scheduled");

                var startTime = GetStartTime();
                var runTestsJob = JobBuilder.Create<RunTestsJob>()
                    .WithIdentity("RunTestsJob", "ADS")
                    .Build();
                var runTestsTrigger = TriggerBuilder.Create()
                    .WithIdentity("RunTestsTrigger", "ADS")
                    .StartNow()
                    .WithSchedule(CronScheduleBuilder.DailyAtHourAndMinute(startTime.Hours, startTime.Minutes))
                    .Build();
                scheduler.ScheduleJob(runTestsJob, runTestsTrigger);
                Log.Info($"RunTestsJob is scheduled");
            }
            catch (Exception ex)
            {
                Log.Error($"CreateJobs: {ex}");
            }
        }

        private TimeSpan GetStartTime()
        {
            // TimeSpan(0, 23, 0) means zero hours and 23 minutes, so the default run time is
            // 00:23.
            var startTime = new TimeSpan(0, 23, 0);
            try
            {
                // The setting is read as hours:minutes, so "2:30" splits into "2" and "30" and
                // gives 02:30, and any part after a second colon is ignored. A missing key makes
                // Split throw on null, and a value without a colon or with non-numeric parts also
                // throws, so each of these falls back to the default.
                var sTime = System.Configuration.ConfigurationManager.AppSettings["ActiveDiagnosticsScheduledTime"].Split(':');
                startTime = new TimeSpan(int.Parse(sTime[0]), int.Parse(sTime[1]), 0);
                Log.Info($"ScheduledTime for RunTests job set to: {startTime} from config");
            }
            catch
            {
                // This message is logged for any failure, including a malformed value, not only a
                // missing one.
                Log.Info($"No ScheduledTime specified in app.config for RunTests job. Using default {startTime}");
            }
            return startTime;
        }
    }
}
