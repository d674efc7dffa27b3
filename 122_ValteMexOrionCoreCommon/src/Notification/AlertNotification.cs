using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Notification
{
    /// <summary>
    /// Common notification data object for alert engine.
    /// This class can be used directly only in case that alert is not going to be altered also in future. For extensibility should be extended.
    /// </summary>
    public class AlertNotification : CommonNotification
    {
        private readonly AlertNotificationProperties _alertNotificationProperties;

        /// <summary>
        /// Alert notification hooks are added to the notification publisher once when first alert notification instance is constructed
        /// </summary>
        static AlertNotification()
        {
            // The static constructor runs once per AppDomain, before the first instance or static
            // access; the helper also guards itself with a lock.
            AlertNotificationHelper.RegisterAlertNotificationHooks();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <exception cref="System.ArgumentException">indicationType must be provided and can not be empty.</exception>
        /// <exception cref="System.ArgumentNullException">accountId</exception>
        public AlertNotification(string indicationType, string accountId, AlertNotificationProperties alertNotificationProperties) : base(indicationType, accountId)
        {
            //Don't take SourceInstanceProperties from alertNotificationProperties in constructor, properties can be altered during life-time.
            _alertNotificationProperties = alertNotificationProperties;
            // Runs during construction, so a notification is counted even if it is never
            // published.
            AlertNotificationHelper.AlertNotificationPerformanceCountersHook(this);
        }

        protected override IDictionary<string, object> GetSourceInstanceProperties()
        {
            var result = base.GetSourceInstanceProperties();
            // The properties are read again on each access, so later changes to the properties
            // object appear, and their keys overwrite base keys.
            foreach (var item in _alertNotificationProperties.CreateDictionary())
            {
                result[item.Key] = item.Value;
            }
            return result;
        }
    }
}
