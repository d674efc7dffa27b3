using Quartz;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Scheduling;

namespace ValteMex.Administration.Registration
{
    internal sealed class EvaluationInformationSchedulerPlugin : AdminPluginBase
    {
        private readonly IEvaluationInformationScheduler evaluationInformationScheduler;
        private readonly IScheduler scheduler;

        public EvaluationInformationSchedulerPlugin(IEvaluationInformationScheduler evaluationInformationScheduler, 
            IQuartz quartz)
        {
            Require.NotNull(evaluationInformationScheduler, nameof(evaluationInformationScheduler));
            Require.NotNull(quartz, nameof(quartz));

            this.evaluationInformationScheduler = evaluationInformationScheduler;
            // Each plugin creates its own scheduler in the constructor; it is started only in
            // Start.
            this.scheduler = quartz.CreateDefaultScheduler();
        }

        public override void Start()
        {
            // The job is scheduled before the scheduler starts, so the first trigger is in place
            // from the start.
            this.evaluationInformationScheduler.Schedule(this.scheduler);
            this.scheduler.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (this.scheduler != null && !this.scheduler.IsShutdown)
            {
                // Shutdown(true) waits for a running job to finish before disposal completes.
                this.scheduler.Shutdown(true);
            }
        }
    }
}
