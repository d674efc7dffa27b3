namespace ValteMex.AgentManagement.Contract
{
    /// <summary>
    /// State an agent reports of itself; AgentInfo.AgentStatus carries it as an int.
    /// </summary>
    public enum AgentStatus
    {
        AM_AS_UNKNOWN = 0,
        AM_AS_READY = 1,
        AM_AS_ERROR = 2,
        AM_AS_REBOOTING = 3,
        AM_AS_UPDATING = 4,
        AM_AS_MISSING_PLUGIN = 5,
        AM_AS_UPDATING_CONFIGURATION = 6,
        AM_AS_MISSING_PSP_SUPPORT = 7,
        AM_AS_UPDATING_AUTH_CREDENTIALS = 8,
        AM_AS_UPDATE_RESTART = 9
    }

    /// <summary>
    /// State of the connection to an agent; AgentInfo.ConnectionStatus carries it as an int.
    /// </summary>
    public enum ConnectionStatus
    {
        CS_OK = 0,
        CS_NotDiscovered = 1,
        CS_DiscoveryRequested = 2,
        CS_DiscoveryError = 3,
        CS_Connecting = 4,
        CS_ConnectionError = 5,
        CS_ReconnectError = 6
    }

    /// <summary>
    /// State of one plugin on an agent; AgentPluginInfo.Status carries it as an int.
    /// </summary>
    public enum AgentPluginModuleStatus
    {
        Unknown = 0,
        Uptodate = 1,
        Outdated = 2,
        Unsupported = 3,
        MissingServicePack = 4,
        ModuleError = 5,
        DownloadInProgress = 6,
        InstallationInProgress = 7,
        PendingInstallation = 8
    }
}
