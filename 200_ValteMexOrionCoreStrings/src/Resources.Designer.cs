// The product string library ValteMex.Orion.Core.Strings is not in the tree; this holds the
// strings that ValteMex.Orion.Core.Web (010) and core reporting (043) read, in the generator's public form.
namespace ValteMex.Orion.Core.Strings
{
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("ValteMex.Orion.Core.Strings.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string StatusDesc_Unknown => ResourceManager.GetString("StatusDesc_Unknown", Culture);
        public static string StatusDesc_Up => ResourceManager.GetString("StatusDesc_Up", Culture);
        public static string StatusDesc_Down => ResourceManager.GetString("StatusDesc_Down", Culture);
        public static string StatusDesc_Warning => ResourceManager.GetString("StatusDesc_Warning", Culture);
        public static string StatusDesc_Shutdown => ResourceManager.GetString("StatusDesc_Shutdown", Culture);
        public static string StatusDesc_Testing => ResourceManager.GetString("StatusDesc_Testing", Culture);
        public static string StatusDesc_Dormant => ResourceManager.GetString("StatusDesc_Dormant", Culture);
        public static string StatusDesc_NotPresent => ResourceManager.GetString("StatusDesc_NotPresent", Culture);
        public static string StatusDesc_LowerLayerDown => ResourceManager.GetString("StatusDesc_LowerLayerDown", Culture);
        public static string StatusDesc_Unmanaged => ResourceManager.GetString("StatusDesc_Unmanaged", Culture);
        public static string StatusDesc_Unplugged => ResourceManager.GetString("StatusDesc_Unplugged", Culture);
        public static string StatusDesc_External => ResourceManager.GetString("StatusDesc_External", Culture);
        public static string StatusDesc_Unreachable => ResourceManager.GetString("StatusDesc_Unreachable", Culture);
        public static string StatusDesc_Critical => ResourceManager.GetString("StatusDesc_Critical", Culture);
        public static string TimeFormat_Ms => ResourceManager.GetString("TimeFormat_Ms", Culture);
        public static string TimeFormat_NoResponse => ResourceManager.GetString("TimeFormat_NoResponse", Culture);
        public static string LIBCODE_VB0_5 => ResourceManager.GetString("LIBCODE_VB0_5", Culture);
        public static string LIBCODE_VB0_6 => ResourceManager.GetString("LIBCODE_VB0_6", Culture);
        public static string LIBCODE_VB0_10 => ResourceManager.GetString("LIBCODE_VB0_10", Culture);
        public static string Charts_DOW_YK0_1 => ResourceManager.GetString("Charts_DOW_YK0_1", Culture);
        public static string Charts_DOW_YK0_2 => ResourceManager.GetString("Charts_DOW_YK0_2", Culture);
        public static string Charts_DOW_YK0_3 => ResourceManager.GetString("Charts_DOW_YK0_3", Culture);
        public static string Charts_DOW_YK0_4 => ResourceManager.GetString("Charts_DOW_YK0_4", Culture);
        public static string Charts_DOW_YK0_5 => ResourceManager.GetString("Charts_DOW_YK0_5", Culture);
        public static string Charts_DOW_YK0_6 => ResourceManager.GetString("Charts_DOW_YK0_6", Culture);
        public static string Charts_DOW_YK0_7 => ResourceManager.GetString("Charts_DOW_YK0_7", Culture);
        public static string Charts_YK0_1 => ResourceManager.GetString("Charts_YK0_1", Culture);
        public static string Charts_YK0_2 => ResourceManager.GetString("Charts_YK0_2", Culture);
        public static string Charts_YK0_3 => ResourceManager.GetString("Charts_YK0_3", Culture);
        public static string Charts_YK0_4 => ResourceManager.GetString("Charts_YK0_4", Culture);
        public static string Charts_YK0_5 => ResourceManager.GetString("Charts_YK0_5", Culture);
        public static string Charts_YK0_6 => ResourceManager.GetString("Charts_YK0_6", Culture);
        public static string Charts_YK0_7 => ResourceManager.GetString("Charts_YK0_7", Culture);
        public static string Charts_YK0_8 => ResourceManager.GetString("Charts_YK0_8", Culture);
        public static string Charts_YK0_9 => ResourceManager.GetString("Charts_YK0_9", Culture);
        public static string Charts_YK0_10 => ResourceManager.GetString("Charts_YK0_10", Culture);
        public static string Charts_YK0_11 => ResourceManager.GetString("Charts_YK0_11", Culture);
        public static string Charts_YK0_12 => ResourceManager.GetString("Charts_YK0_12", Culture);
        public static string WEBCODE_RB0_1 => ResourceManager.GetString("WEBCODE_RB0_1", Culture);
        public static string WEBCODE_RB0_2 => ResourceManager.GetString("WEBCODE_RB0_2", Culture);
        public static string WEBCODE_RB0_3 => ResourceManager.GetString("WEBCODE_RB0_3", Culture);
        public static string FILEDATA_TM0_9 => ResourceManager.GetString("FILEDATA_TM0_9", Culture);
        public static string FILEDATA_VB1_169 => ResourceManager.GetString("FILEDATA_VB1_169", Culture);
        public static string FILEDATA_VB1_168 => ResourceManager.GetString("FILEDATA_VB1_168", Culture);
        public static string FILEDATA_VB1_14 => ResourceManager.GetString("FILEDATA_VB1_14", Culture);
        public static string XMLDATA_PS0_17 => ResourceManager.GetString("XMLDATA_PS0_17", Culture);
        public static string WEBCODE_AY0_48 => ResourceManager.GetString("WEBCODE_AY0_48", Culture);
        public static string WEBDATA_ZT0_1 => ResourceManager.GetString("WEBDATA_ZT0_1", Culture);
        public static string WEBDATA_ZT0_2 => ResourceManager.GetString("WEBDATA_ZT0_2", Culture);
        public static string WEBDATA_ZT0_3 => ResourceManager.GetString("WEBDATA_ZT0_3", Culture);
        public static string WEBDATA_ZT0_4 => ResourceManager.GetString("WEBDATA_ZT0_4", Culture);
        public static string WEBDATA_ZT0_5 => ResourceManager.GetString("WEBDATA_ZT0_5", Culture);
        public static string WEBDATA_ZT0_6 => ResourceManager.GetString("WEBDATA_ZT0_6", Culture);
        public static string GroupBy_none => ResourceManager.GetString("GroupBy_none", Culture);
        public static string PercentageBarPresenter_ErrorLimit => ResourceManager.GetString("PercentageBarPresenter_ErrorLimit", Culture);
        public static string PercentageBarPresenter_WarningLimit => ResourceManager.GetString("PercentageBarPresenter_WarningLimit", Culture);
        public static string PercentageBarPresenter_HigherIsBetter => ResourceManager.GetString("PercentageBarPresenter_HigherIsBetter", Culture);
        public static string PercentageBar_ErrorLevelOutOfRangeValidationMessage => ResourceManager.GetString("PercentageBar_ErrorLevelOutOfRangeValidationMessage", Culture);
        public static string PercentageBar_WarningLevelOutOfRangeValidationMessage => ResourceManager.GetString("PercentageBar_WarningLevelOutOfRangeValidationMessage", Culture);
        public static string PercentageBar_CriticalThresholdCannotBeEqualTOWarningOne => ResourceManager.GetString("PercentageBar_CriticalThresholdCannotBeEqualTOWarningOne", Culture);
        public static string PercentageBar_CriticalShouldBeLessThanWarning => ResourceManager.GetString("PercentageBar_CriticalShouldBeLessThanWarning", Culture);
        public static string PercentageBar_WarningIsGreaterThanCritical => ResourceManager.GetString("PercentageBar_WarningIsGreaterThanCritical", Culture);
        public static string CannedReport_Column_ValteMexServer => ResourceManager.GetString("CannedReport_Column_ValteMexServer", Culture);
    }

    public class Resources2
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("ValteMex.Orion.Core.Strings.Resources2", typeof(Resources2).Assembly);
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture { get; set; }
        public static string TimeAgoFormat_justNow => ResourceManager.GetString("TimeAgoFormat_justNow", Culture);
        public static string TimeAgoFormat_second => ResourceManager.GetString("TimeAgoFormat_second", Culture);
        public static string TimeAgoFormat_seconds => ResourceManager.GetString("TimeAgoFormat_seconds", Culture);
        public static string TimeAgoFormat_minute => ResourceManager.GetString("TimeAgoFormat_minute", Culture);
        public static string TimeAgoFormat_minutes => ResourceManager.GetString("TimeAgoFormat_minutes", Culture);
        public static string TimeAgoFormat_hour => ResourceManager.GetString("TimeAgoFormat_hour", Culture);
        public static string TimeAgoFormat_hours => ResourceManager.GetString("TimeAgoFormat_hours", Culture);
        public static string TimeAgoFormat_day => ResourceManager.GetString("TimeAgoFormat_day", Culture);
        public static string TimeAgoFormat_days => ResourceManager.GetString("TimeAgoFormat_days", Culture);
        public static string TimeAgoFormat_month => ResourceManager.GetString("TimeAgoFormat_month", Culture);
        public static string TimeAgoFormat_months => ResourceManager.GetString("TimeAgoFormat_months", Culture);
        public static string TimeAgoFormat_year => ResourceManager.GetString("TimeAgoFormat_year", Culture);
        public static string TimeAgoFormat_years => ResourceManager.GetString("TimeAgoFormat_years", Culture);
    }
}
