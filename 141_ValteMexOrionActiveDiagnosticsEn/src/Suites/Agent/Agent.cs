/*
 * Holds an agent's id, guid, name and version, plus constant strings naming an agent service
 * recipient and a plugin-list message type.
 */
using System;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.Agent
{
    internal class Agent
    {
        public const string AgentRecipientId = "AgentService";
        public const string GetPluginListMessageType = "GetPluginList";

        public int Id { get; set; }
        public Guid Guid { get; set; }
        public string Name { get; set; }
        public Version Version { get; set; }
    }
}
