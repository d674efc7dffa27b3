/*
 * Holds the six SettingID strings for CBQoS settings. Each getter returns a fixed literal, so the
 * default table, the cached properties and callers all use the same spelling.
 */
namespace ValteMex.Netflow.Common.CBQoS
{
    /// <summary>
    /// Every ID starts with "CBQoS_", which is what the bulk Settings query matches on.
    /// </summary>
    public static class CBQoSSettingIds
    {
        public static string CBQoSDataRetain
        {
            get
            {
                return "CBQoS_Data_Retain";
            }
        }

        public static string CBQoSEnabled
        {
            get
            {
                return "CBQoS_Enabled";
            }
        }

        public static string CBQoSPollingInterval
        {
            get
            {
                return "CBQoS_Polling_Interval";
            }
        }

        public static string CBQoSMaxStatisticsIntervalDuration
        {
            get
            {
                return "CBQoS_Max_Statistics_Interval_Duration";
            }
        }

        public static string CBQoSClassUtilizationHideAutomaticRate
        {
            get
            {
                return "CBQoS_Class_Utilization_Hide_Automatic_Rate";
            }
        }

        public static string CBQoSPolicyDetailsRateLayout
        {
            get
            {
                return "CBQoS_Policy_Details_Rate_Layout";
            }
        }
    }
}
