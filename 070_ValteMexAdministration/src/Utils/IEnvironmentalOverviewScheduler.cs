/*
 * Declares one method that registers environmental overview work on a Quartz IScheduler supplied
 * by the caller.
 */
namespace ValteMex.Administration.Utils
{
    using Quartz;

    public interface IEnvironmentalOverviewScheduler
    {
        void Schedule(IScheduler scheduler);
    }
}
