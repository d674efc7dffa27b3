/*
 * Creates alert-triggered notifications with a fixed indication type, handing the account and
 * properties to AlertNotification.
 */
using ValteMex.Orion.Core.Common.Indications;

namespace ValteMex.Orion.Core.Common.Notification
{
    /// <summary>
    /// Common notification data object
    /// </summary>
    public class AlertTriggeredNotification : AlertNotification
    {
        /// <summary>
        /// Uses the system account as the acting account.
        /// </summary>
        public AlertTriggeredNotification(AlertNotificationProperties properties) : this(IndicationConstants.SystemAccountId, properties)
        {
        }

        /// <summary>
        /// A null or empty accountId makes the base constructor throw.
        /// </summary>
        public AlertTriggeredNotification(string accountId, AlertNotificationProperties properties) : base(IndicationHelper.GetIndicationType(Indications.IndicationType.AlertTriggered), accountId, properties)
        {
        }
    }
}
