using System;
using Quartz;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Scheduling;

namespace ValteMex.Administration.Registration
{
    public class EvaluationInformationScheduler : IEvaluationInformationScheduler
    {
        private const string EvaluationInformationJobName = "EvaluationInformationJob";
        private const string EvaluationInformationTriggerName = "EvaluationInformationTrigger";
        private readonly IEvaluationInformationSender evaluationInformationSender;
        private readonly IQuartz quartz;
        private readonly ILogger log;

        public EvaluationInformationScheduler(Func<Type, ILogger> loggerFactory, IQuartz quartz, IEvaluationInformationSender evaluationInformationSender)
        {
            Require.NotNull(evaluationInformationSender, nameof(evaluationInformationSender));
            Require.NotNull(quartz, nameof(quartz));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            this.evaluationInformationSender = evaluationInformationSender;
            this.quartz = quartz;
            this.log = loggerFactory(this.GetType());
        }

        /// <summary>
        /// Schedules a daily resend of failed evaluation lead messages; a failure is logged and
        /// scheduling is skipped.
        /// </summary>
        public void Schedule(IScheduler scheduler)
        {
            try
            {
                IJobDetail job = this.quartz.CreateJob<EvaluationInformationJob>(EvaluationInformationJobName);
                ITrigger trigger = this.quartz.CreateAndStartDailyTrigger(EvaluationInformationTriggerName, 4, 0);
                scheduler.Context.Put(typeof(IEvaluationInformationSender).FullName, this.evaluationInformationSender);
                scheduler.ScheduleJob(job, trigger);
                this.log.Info($"{EvaluationInformationJobName} is scheduled, next fire time is: {trigger.GetNextFireTimeUtc()} UTC");
            }
            catch (Exception e)
            {
                this.log.Error($"Error when creating {EvaluationInformationJobName} job", e);
            }
        }
    }
}
