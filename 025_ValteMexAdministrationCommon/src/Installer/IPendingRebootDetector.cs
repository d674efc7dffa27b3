namespace ValteMex.Administration.Common.Installer
{
    /// <summary>
    /// Detects if system reboot is pending
    /// </summary>
    public interface IPendingRebootDetector
    {
        /// <summary>
        /// Returns true when a system reboot is pending.
        /// </summary>
        bool IsPendingReboot();
    }
}
