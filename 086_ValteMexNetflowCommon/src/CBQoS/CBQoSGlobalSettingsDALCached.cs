/*
 * Exposes the CBQoS settings as static typed properties over one shared instance of a wrapper
 * derived from GlobalSettingsDALCachedBase. The static constructor builds that instance around a
 * new CBQoSGlobalSettingsDAL. InitializeDAL can replace it with a wrapper around another data
 * source, and all later property reads and writes use the replacement. Getters convert the integer
 * values to bool, where non-zero means true, or to an enum.
 */
using System;

namespace ValteMex.Netflow.Common.CBQoS
{
    public class CBQoSGlobalSettingsDALCached : GlobalSettingsDALCachedBase<int?>
    {
        /// <summary>
        /// Each InitializeDAL call replaces this whole instance.
        /// </summary>
        public static CBQoSGlobalSettingsDALCached Instance { get; private set; }

        static CBQoSGlobalSettingsDALCached()
        {
            InitializeDAL(null);
        }

        protected CBQoSGlobalSettingsDALCached(IGlobalSettingsDALBase<int?> globalSettingsDAL)
            : base(globalSettingsDAL)
        {
        }

        public static void InitializeDAL(IGlobalSettingsDALBase<int?> dal)
        {
            // A null argument falls back to a new default CBQoSGlobalSettingsDAL.
            Instance = new CBQoSGlobalSettingsDALCached(dal ?? new CBQoSGlobalSettingsDAL());
        }

        public static bool CBQoSEnabled
        {
            get
            {
                // Any non-zero stored value counts as enabled. The setter writes only 1 or 0.
                return Instance.GetIntegerSetting(CBQoSSettingIds.CBQoSEnabled) != 0;
            }
            set
            {
                Instance.SetSetting(CBQoSSettingIds.CBQoSEnabled, value ? 1 : 0);
            }
        }

        public static int CBQoSPollingInterval
        {
            get
            {
                return Instance.GetIntegerSetting(CBQoSSettingIds.CBQoSPollingInterval);
            }
            set
            {
                Instance.SetSetting(CBQoSSettingIds.CBQoSPollingInterval, value);
            }
        }

        public static int CBQoSMaxInterval
        {
            get
            {
                return Instance.GetIntegerSetting(CBQoSSettingIds.CBQoSMaxStatisticsIntervalDuration);
            }
        }

        public static bool CBQoSClassUtilizationHideAutomaticRate
        {
            get
            {
                return Instance.GetIntegerSetting(CBQoSSettingIds.CBQoSClassUtilizationHideAutomaticRate) != 0;
            }
        }

        public static CbqosPolicyRateLayout CBQoSPolicyDetailsRateLayout
        {
            // The cast is unchecked: a stored 2 becomes Bps, and a value outside 0 to 2 becomes an
            // unnamed enum value.
            get { return (CbqosPolicyRateLayout)Instance.GetIntegerSetting(CBQoSSettingIds.CBQoSPolicyDetailsRateLayout); }
        }

        private int GetIntegerSetting(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }
            var value = GetSetting(key);
            // GetSetting returns int?. A null result is reported as an InvalidOperationException
            // that names the key.
            if (!value.HasValue)
            {
                throw new InvalidOperationException("Unknown value of setting " + key);
            }
            return value.Value;
        }
    }
}
