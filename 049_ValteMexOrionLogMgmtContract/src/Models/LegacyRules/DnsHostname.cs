/*
 * DNS hostname pattern for a rule, optionally interpreted as regex.
 */
namespace ValteMex.Orion.LogMgmt.Contract.Models.LegacyRules
{
    public class DnsHostname : Regexable
    {
        public string DnsHostnamePattern { get; set; }
    }
}
