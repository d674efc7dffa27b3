using ValteMex.Orion.Core.Common.Indications;

namespace ValteMex.Orion.Core.Common.Notification
{
    /// <summary>
    /// Common notification data object
    /// </summary>
    public class AlertResetNotification : AlertNotification
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AlertResetNotification(AlertResetNotificationProperties properties) : this(IndicationConstants.SystemAccountId, properties)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="accountId"></param>
        /// <param name="properties"></param>
        public AlertResetNotification(string accountId, AlertResetNotificationProperties properties) : base(IndicationHelper.GetIndicationType(Indications.IndicationType.AlertReset), accountId, properties)
        {
        }
    }
}
