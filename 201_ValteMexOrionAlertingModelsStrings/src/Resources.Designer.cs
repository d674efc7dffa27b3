// The product string library ValteMex.Orion.Alerting.Models.Strings is not in the tree; this holds the
// strings that ValteMex.Orion.Core.Models.Alerting (179) reads, in the generator's public form.
namespace ValteMex.Orion.Alerting.Models.Strings
{
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("ValteMex.Orion.Alerting.Models.Strings.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string LIBCODE_VL0_4 => ResourceManager.GetString("LIBCODE_VL0_4", Culture);
        public static string LIBCODE_VL0_5 => ResourceManager.GetString("LIBCODE_VL0_5", Culture);
        public static string LIBCODE_VL0_6 => ResourceManager.GetString("LIBCODE_VL0_6", Culture);
        public static string LIBCODE_VL0_7 => ResourceManager.GetString("LIBCODE_VL0_7", Culture);
        public static string LIBCODE_VL0_8 => ResourceManager.GetString("LIBCODE_VL0_8", Culture);
        public static string LIBCODE_IT0_10 => ResourceManager.GetString("LIBCODE_IT0_10", Culture);
        public static string LIBCODE_VL0_9 => ResourceManager.GetString("LIBCODE_VL0_9", Culture);
        public static string LIBCODE_VL0_10 => ResourceManager.GetString("LIBCODE_VL0_10", Culture);
        public static string LIBCODE_VL0_11 => ResourceManager.GetString("LIBCODE_VL0_11", Culture);
        public static string LIBCODE_VL0_12 => ResourceManager.GetString("LIBCODE_VL0_12", Culture);
        public static string LIBCODE_VL0_13 => ResourceManager.GetString("LIBCODE_VL0_13", Culture);
        public static string LIBCODE_TM0_1 => ResourceManager.GetString("LIBCODE_TM0_1", Culture);
        public static string LIBCODE_IT0_13 => ResourceManager.GetString("LIBCODE_IT0_13", Culture);
        public static string LIBCODE_TM0_2 => ResourceManager.GetString("LIBCODE_TM0_2", Culture);
        public static string LIBCODE_OM0_2 => ResourceManager.GetString("LIBCODE_OM0_2", Culture);
        public static string LIBCODE_OM0_3 => ResourceManager.GetString("LIBCODE_OM0_3", Culture);
        public static string LIBCODE_OM0_4 => ResourceManager.GetString("LIBCODE_OM0_4", Culture);
        public static string LIBCODE_OM0_5 => ResourceManager.GetString("LIBCODE_OM0_5", Culture);
        public static string LIBCODE_TM0_3 => ResourceManager.GetString("LIBCODE_TM0_3", Culture);
    }
}
