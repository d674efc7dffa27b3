/*
 * Group match setting for legacy rules: Any or None.
 */
namespace ValteMex.Orion.LogMgmt.Contract.Models.LegacyRules
{
    public enum GroupSetting
    {
        Any,
        None
    }
}
