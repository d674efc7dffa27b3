namespace ValteMex.Orion.ActiveDiagnostics.Core
{
    /// <summary>
    /// The ServerType texts of the Engines table (compared through ToString()).
    /// </summary>
    public enum EngineServerType
    {
        Primary,
        Additional,
        WebServer,
        Remote
    }
}
