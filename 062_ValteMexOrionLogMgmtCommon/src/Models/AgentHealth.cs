/*
 * Plain data holder for an agent's name, numeric status, optional health severity and health
 * message.
 */
using ValteMex.Orion.LogMgmt.Common.Models.Enums;

namespace ValteMex.Orion.LogMgmt.Common.Models
{
    public class AgentHealth
    {
        public string Name { get; set; }
        public int Status { get; set; }
        public HealthStatusSeverity? HealthSeverity { get; set; }
        public string HealthMessage { get; set; }

    }
}
