/*
 * Community string pattern for a rule, optionally interpreted as regex.
 */
namespace ValteMex.Orion.LogMgmt.Contract.Models.LegacyRules
{
    public class CommunityString : Regexable
    {
        public string CommunityStringPattern { get; set; }
    }
}
