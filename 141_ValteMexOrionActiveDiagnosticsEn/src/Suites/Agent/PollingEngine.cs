/*
 * Holds a polling engine's server name, IP address and agent count as plain settable values.
 */
namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.Agent
{
    internal class PollingEngine
    {
        public string ServerName { get; set; }
        public string IP { get; set; }
        public int NumberOfAgents { get; set; }
    }
}
