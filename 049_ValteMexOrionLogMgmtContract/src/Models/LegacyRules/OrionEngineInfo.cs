/*
 * Pairs a numeric engine id with the name of its server.
 */
namespace ValteMex.Orion.LogMgmt.Contract.Models.LegacyRules
{
    public class OrionEngineInfo
    {
        public int EngineId { get; set; }

        public string ServerName { get; set; }
    }
}
