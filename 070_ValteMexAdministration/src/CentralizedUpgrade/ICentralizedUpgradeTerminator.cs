namespace ValteMex.Administration.CentralizedUpgrade
{
    /// <summary>
    /// Cancel and deactivate are separate: deactivation ends limits on browser-side upgrade without
    /// stopping work.
    /// </summary>
    public interface ICentralizedUpgradeTerminator
    {
        /// <summary>
        /// Try to terminate any session currently in progress
        /// </summary>
        /// <returns>false if operation is not possible</returns>
        bool CancelSession();

        /// <summary>
        /// Sets all servers and SWA to an inactive state. Browser-side upgrade shall not be limited after the call.
        /// </summary>
        /// <returns>true if state was successfully changed, otherwise false.</returns>
        bool DeactivateSession();

        /// <summary>
        /// Check if it is possible to terminate update session
        /// </summary>
        /// <returns>true if there is active session and it could be terminated.</returns>
        bool IsPossibleToCancel();
    }
}
