/*
 * Declares update control: try or force an update, ask whether a newer version exists or an update
 * is running, and read a status string.
 */
namespace ValteMex.Administration.Update
{
    public interface ISwaUpdateChecker
    {
        void TryUpdate();
        void ForceUpdate();
        bool IsNewVersionAvailable();
        bool IsUpdateRunning();
        string GetSwaUpdateStatus();
    }
}
