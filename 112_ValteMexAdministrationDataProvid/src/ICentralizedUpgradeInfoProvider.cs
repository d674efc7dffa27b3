namespace ValteMex.Administration.DataProviders
{
    /// <summary>
    /// Reports centralized upgrade state, both for the whole session and for a single server by
    /// host name.
    /// </summary>
    public interface ICentralizedUpgradeInfoProvider
    {
        /// <summary>
        /// Determine whether centralized upgrade is in progress.
        /// </summary>
        bool IsSessionActive { get; }

        /// <summary>
        /// Determine whether server OrionServers.PerformingUpgrade has True value.
        /// </summary>
        bool IsServerParticipateInCentralizedUpgradeSession(string hostName);
    }
}
