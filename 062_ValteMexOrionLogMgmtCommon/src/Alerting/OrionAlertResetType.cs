/*
 * Alert reset behaviours; values start at 1, so 0 is undefined.
 */
namespace ValteMex.Orion.LogMgmt.Common.Alerting
{
    public enum OrionAlertResetType
    {
        ResetAfterTimeout = 1,
        NoReset = 2,
        ResetWhenTriggered = 3
    }
}
