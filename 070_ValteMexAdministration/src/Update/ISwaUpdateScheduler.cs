/*
 * Declares one method that registers update work on a Quartz IScheduler supplied by the caller.
 */
namespace ValteMex.Administration.Update
{
    using Quartz;

    public interface ISwaUpdateScheduler
    {
        void Schedule(IScheduler scheduler);
    }
}
