using System;
using System.Diagnostics;
using System.Linq;
using ValteMex.Common.Diagnostics;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Indications;
using ValteMex.Orion.PubSub;

namespace ValteMex.Orion.Core.Common.Notification
{
    /// <summary>
    /// Encapsulation for some basic alert notifications functionalities, caching of hooks, notification indiction, performance counters in alert-engine...
    /// </summary>
    internal static class AlertNotificationHelper
    {
        /// <summary>
        /// Setup runs at most once per AppDomain. A failed setup still counts as done and leaves
        /// _counters null, and from then on each counted alert only logs an error.
        /// </summary>
        private static readonly Log _log = new Log();
        private static readonly object _syncRoot = new object();
        private static bool _initializedInCurrentDomain = false;
        /// <summary>
        /// Only triggered, reset, updated and cleared alerts are counted, matched
        /// case-insensitively.
        /// </summary>
        private static readonly string[] _requiredTypes = new[] { IndicationHelper.GetIndicationType(IndicationType.AlertTriggered),
            IndicationHelper.GetIndicationType(IndicationType.AlertReset),
            IndicationHelper.GetIndicationType(IndicationType.AlertUpdated),
            IndicationHelper.GetIndicationType(IndicationType.AlertCleared)
        };
        private static PerformanceCounters _counters;
        
        public static void RegisterAlertNotificationHooks()
        {
            lock (_syncRoot)
            {
                // A second call, even after a failed setup, returns without retrying.
                if (_initializedInCurrentDomain)
                {
                    return;
                }
                SetupAlertNotificationsPerformanceCounters();
                _initializedInCurrentDomain = true;
            }
        }

        /// <summary>
        /// Called from AlertNotification constructor, use to be a reference for performance counters
        /// </summary>
        /// <param name="notification"></param>
        public static void AlertNotificationPerformanceCountersHook(INotification notification)
        {
            // Increment performance counter, if relevant. 
            // Dont have it in a delegate, because we would need to make everything public to accommodate such.
            if (!_requiredTypes.Contains(notification.IndicationType, StringComparer.OrdinalIgnoreCase))
                return;

            // If counter setup failed, every alert notification of a counted type logs this error.
            if (_counters == null)
            {
                _log.Error("Alert indication performance counters not initialized");
                return;
            }
            // The counter is of type RateOfCountsPerSecond32, so it shows alerts per second, not a
            // running total.
            _counters.Increment(AlertNotificationConstants.PerformanceCountersNotificationsPerSecondName);

        }

        private static void SetupAlertNotificationsPerformanceCounters()
        {
            _log.Debug("Creating alert indications counters ...");
            // A failure, for example when the process cannot create the counter category, is
            // logged and leaves _counters null.
            try
            {
                var mydata = new CounterCreationDataCollection();
                
                mydata.Add(new CounterCreationData(AlertNotificationConstants.PerformanceCountersNotificationsPerSecondName,
                    string.Empty, PerformanceCounterType.RateOfCountsPerSecond32));

                _counters = new PerformanceCounters(AlertNotificationConstants.PerformanceCountersCategory, mydata);
                _counters.Initialize(TimeSpan.Zero);
                _log.Debug("Alert indications counters set up");
            }
            catch (Exception ex)
            {
                // error with counters is not fatal - do not rethrow
                _log.Error("Cannot create alert indications counters!", ex);
            }
        }
    }
}
