using ValteMex.Orion.Core.Common.Indications;

namespace ValteMex.Orion.Core.Common.Notification
{
    /// <summary>
    /// A specific case of AlertNotification, that is sent when an alert is cleared
    /// </summary>
    public class AlertClearedNotification : AlertNotification
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="accountId"></param>
        /// <param name="alertNotificationProperties"></param>
        public AlertClearedNotification(string accountId, AlertNotificationProperties alertNotificationProperties) : base(IndicationHelper.GetIndicationType(Indications.IndicationType.AlertCleared), accountId, alertNotificationProperties)
        {
            
        }
    }
}
