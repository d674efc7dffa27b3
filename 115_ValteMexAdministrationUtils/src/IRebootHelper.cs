namespace ValteMex.Administration.Utils
{
    /// <summary>
    /// Helper class for managing system reboots and automatic  execution of updating procedures after the reboot process has completed.
    /// </summary>
    public interface IRebootHelper
    {
        /// <summary>
        /// Add RunOnce registry key including new command for starting updating procedure.
        /// </summary>
        /// <param name="fileName">Path to the script file containing commands to execute.</param>
        /// <param name="arguments">Arguments given to the executed file.</param>
        /// <param name="installPath">Full progam path</param>
        void AddRunOnceKey(string fileName, string arguments, string installPath);
        
        /// <summary>
        /// Adds new run once command to [HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce].
        /// </summary>
        /// <param name="valueName">Number suffix of current command.</param>
        /// <param name="content">Content of command.</param>
        void AddRunOnceKeyCommand(string valueName, string content);

        /// <summary>
        /// Reboot operating system.
        /// </summary>
        void RebootComputer();
    }
}
