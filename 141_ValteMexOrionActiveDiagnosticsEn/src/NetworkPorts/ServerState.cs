namespace ValteMex.Orion.ActiveDiagnostics.Core.NetworkPorts
{
    /// <summary>
    /// A web site's state, as the IIS 6 metabase (ADSI ServerState) numbers it; IIS 7 and later
    /// states are mapped onto it.
    /// </summary>
    public enum ServerState
    {
        Unknown = 0,
        Starting = 1,
        Started = 2,
        Stopping = 3,
        Stopped = 4
    }
}
