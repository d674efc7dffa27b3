namespace ValteMex.InformationService.Linq
{
    /// <summary>
    /// Logger a LINQ proxy hands to the provider for its debug traces.
    /// </summary>
    public interface ILogger
    {
        void DebugFormat(string format, params object[] args);
    }
}
