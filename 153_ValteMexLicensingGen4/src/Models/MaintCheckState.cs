namespace ValteMex.Licensing.Gen4.Models
{
    /// <summary>
    /// Values are fixed 0 to 6. Uninitialized is 0, so a default value means the contact period is
    /// up but no contact has happened yet, not Ok. Keep numbers stable when adding states.
    /// </summary>
    public enum MaintCheckState
    {
        /// <summary>
        /// meta state meaning that the period is up, but the product hasn't contacted yet.
        /// </summary>
        Uninitialized           = 0,
        /// <summary>
        /// contact period wasn't up, or no contact was set to occur
        /// </summary>
        Ok                      = 1,
        /// <summary>
        /// Last time we told the application to try an online transaction it got too ong a period of time ago.
        /// </summary>
        CheckOnline             = 2,
        /// <summary>
        /// a regular install
        /// </summary>
        NeedsSync               = 3,
        /// <summary>
        /// more maintenance is available.
        /// </summary>
        NeedsUpgrade            = 4,
        /// <summary>
        /// maintenance has expired, but no upgrade is available.
        /// </summary>
        NoUpgradeAvailable      = 5,
        /// <summary>
        /// upgrade is available, but this download web doesn't have internet
        /// </summary>
        NoInternet              = 6,
        // names LicenseInventory gives the states above
        Unchanged               = Ok,
        UpdateLicense           = NeedsSync
    }
}
