/*
 * Extends the messaging Agent type with settable node name, engine name, engine id and agent IP
 * values.
 */
using ValteMex.AgentManagement.Messaging.Contract;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.Agent
{
    internal class ExtendedAgentInfo
        :
        Agent
    {
        public string NodeName { get; set; }
        public string EngineName { get; set; }
        public string AgentIp { get; set; }
        public int EngineId { get; set; }
    }
}
