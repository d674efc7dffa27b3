using Quartz;

namespace ValteMex.Administration.Registration
{
    public class EvaluationInformationJob : IJob
    {
        /// <summary>
        /// Takes the sender from the scheduler context, under the key EvaluationInformationScheduler
        /// stores, and resends the failed evaluation lead messages.
        /// </summary>
        public void Execute(IJobExecutionContext context)
        {
            (context.Scheduler.Context.Get(typeof(IEvaluationInformationSender).FullName) as IEvaluationInformationSender)
                ?.ResendFailedEvaluationLeadInfoMessages().Wait();
        }
    }
}
