/*
 * Contract for timing installation milestones: start or pause timing, log named events, then end
 * the run or reset it.
 */
namespace ValteMex.Administration.Common.Baseline
{
    public interface IBaselineTimeLogger
    {
        void Start();
        void Pause();
        void End();
        void Reset();
        void LogEvent(string eventName);
    }
}
