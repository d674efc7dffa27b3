// The product string library ValteMex.Orion.Core.Strings is not in the tree; this holds the
// strings that ValteMex.Orion.Core.Web (010) reads, in the generator's public form.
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
