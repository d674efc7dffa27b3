/*
 * Selection modes: Single, Multiple or Between values.
 */
namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.LogSourceFields
{
    public enum ValueSelectMode
    {
        Single,
        Multiple,
        Between
    }
}
