#region

using System.Threading.Tasks;

using ValteMex.Administration.Contract;

#endregion

namespace ValteMex.Administration.Installer
{
    /// <summary>
    /// Interface for auto update
    /// </summary>
    public interface IAutoUpdateEngine
    {
        /// <summary>
        /// Starts Auto Update after installation
        /// </summary>
        Task Start();
        /// <summary>
        /// Checks for updates and update
        /// </summary>
        void Update(bool @async);

        /// <summary>
        /// Gets last known progress.
        /// </summary>
        Progress GetLastKnownProgress();

        /// <summary>
        /// Cancels the running update if one exists and is running.
        /// </summary>
        /// <returns>
        /// Returns true if running update instance was canceled.
        /// Returns false if there was not running update to cancel.
        /// </returns>
        bool CancelRunningUpdate();
    }
}
