using ValteMex.Orion.Core.Common.Indications;

namespace ValteMex.Orion.Core.Common.Notification
{
    /// <summary>
    /// A specific case of <see cref="AlertNotification"/>, that is sent when an alert is updated
    /// </summary>
    public class AlertUpdatedNotification : AlertNotification
    {
        /// <summary>
        /// Constructor is overloaded for possible cases, when additional logic will be required in future
        /// </summary>
        /// <param name="indicationType"><see cref="IndicationHelper.GetIndicationType(IndicationType)"/></param>
        /// <param name="accountId"><see cref="IndicationConstants.SystemAccountId"/></param>
        /// <param name="properties"></param>
        public AlertUpdatedNotification(string indicationType, string accountId, AlertNotificationProperties properties) : base(indicationType, accountId, properties)
        {
        }

        /// <summary>
        /// Constructor is not overloaded for possible cases, when additional logic will be required in future
        /// </summary>
        /// <param name="accountId"></param>
        /// <param name="properties"></param>
        public AlertUpdatedNotification(string accountId, AlertNotificationProperties properties) :
            this(IndicationHelper.GetIndicationType(Indications.IndicationType.AlertUpdated), accountId, properties)
        {
        }
    }
}
