/*
 * Whether an entity's alerts are suppressed or scheduled for suppression, by itself or its parent.
 */
namespace ValteMex.Orion.Core.Common.Models.Alerts
{
    public enum EntityAlertSuppressionMode
    {
        NotSuppressed,
        SuppressedByItself,
        SuppressedByParent,
        SuppressionScheduledForItself,
        SuppressionScheduledForParent
    }
}
