/*
 * Declares one method that registers temp-cleaning work on a Quartz IScheduler supplied by the
 * caller.
 */
using Quartz;

namespace ValteMex.Administration.Utils
{
    public interface ITempCleanerScheduler
    {
        void Schedule(IScheduler scheduler);
    }
}
