/*
 * Declares one method that registers evaluation information work on a Quartz IScheduler supplied
 * by the caller.
 */
using Quartz;

namespace ValteMex.Administration.Registration
{
    public interface IEvaluationInformationScheduler
    {
        void Schedule(IScheduler scheduler);
    }
}
