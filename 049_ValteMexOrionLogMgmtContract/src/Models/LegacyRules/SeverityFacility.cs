/*
 * Rule severities and facilities, each held as a single string.
 */
namespace ValteMex.Orion.LogMgmt.Contract.Models.LegacyRules
{
    public class SeverityFacility
    {
        public string Severities { get; set; }

        public string Facilities { get; set; }
    }
}
