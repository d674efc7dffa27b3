namespace ValteMex.Orion.Core.Common.Indications
{
    /// <summary>
    /// The members are named with their namespace, with an underscore standing in for the dot.
    /// </summary>
    public enum IndicationType
    {
        /// <summary>
        /// Instance lifecycle indications.
        /// </summary>
        System_InstanceCreated,
        System_InstanceDeleted,
        System_InstanceModified,

        /// <summary>
        /// Polling and discovery indications.
        /// </summary>
        Orion_PollNow,
        Orion_Rediscovery,
        Orion_ProcessDiscoveryResults,

        /// <summary>
        /// User session indications.
        /// </summary>
        Orion_UserLogin,
        Orion_UserLogout,

        /// <summary>
        /// Alert lifecycle indications.
        /// </summary>
        Orion_AlertTriggered,
        Orion_AlertUpdated,
        Orion_AlertReset,

        /// <summary>
        /// Indication types that IndicationHelper maps and that were missing here, added at the
        /// end so the values above keep their numbers.
        /// </summary>
        Orion_AccessDeniedLoadingView,
        Orion_AlertCleared,
        System_SchemaChanged,
        Orion_AlertConfigurationsChangeCompleted,
        Orion_ServiceStarted,
        Orion_ServiceRestarted,
        Orion_ServiceStopped,
        Orion_SessionEnd,

        /// <summary>
        /// The names 122's indications and notifications read, added at the end; IndicationHelper
        /// maps each onto the indication name it stands for.
        /// </summary>
        Created,
        Added,
        Deleted,
        Modified,
        Updated,
        ObjectModified,
        AlertTriggered,
        AlertUpdated,
        AlertModified,
        AlertReset,
        AlertCleared,
        OrionAlertTriggered,
        OrionAlertUpdate,
        OrionAlertReset,
        OrionAlertClear,
        AccountAdded,
        AccountDeleted,
        AccountLockedOut,
        AccountUnlocked,
        AccountLoginSuccessful,
        AccountLoginAnonymous,
        AccountLogout,
        SessionClose,
        PasswordChangeSuccessful,
        PasswordChangeFailed,
        UserPasswordChangeByAdminSuccessful,
        UserPasswordChangeByAdminFailed
    }
}
