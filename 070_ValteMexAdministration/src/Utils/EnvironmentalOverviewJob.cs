/*
 * Quartz job that takes the IEnvironmentalOverview stored in the scheduler context under its full
 * type name and runs it; if no such entry exists it does nothing.
 */
using Quartz;

namespace ValteMex.Administration.Utils
{
    public class EnvironmentalOverviewJob : IJob
    {
        public void Execute(IJobExecutionContext context)
        {
            (context.Scheduler.Context.Get(typeof(IEnvironmentalOverview).FullName) as IEnvironmentalOverview)
                ?.RetrieveInfoAboutServer();
        }
    }
}
