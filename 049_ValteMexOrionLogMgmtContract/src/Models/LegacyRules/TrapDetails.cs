/*
 * Trap details pattern for a rule, optionally interpreted as regex.
 */
namespace ValteMex.Orion.LogMgmt.Contract.Models.LegacyRules
{
    public class TrapDetails : Regexable
    {
        public string TrapDetailsPattern { get; set; }
    }
}
