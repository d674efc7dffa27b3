/*
 * Base for pattern sections; UseRegex flags patterns as regular expressions.
 */
namespace ValteMex.Orion.LogMgmt.Contract.Models.LegacyRules
{
    public abstract class Regexable
    {
        public bool UseRegex { get; set; }
    }
}
