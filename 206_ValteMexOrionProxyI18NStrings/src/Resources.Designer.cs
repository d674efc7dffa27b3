// The product string library ValteMex.Orion.Proxy.I18N.Strings is not in the tree; this holds the
// language display names that LocaleConfiguration (186) reads, in the generator's public form.
namespace ValteMex.Orion.Proxy.I18N.Strings
{
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("ValteMex.Orion.Proxy.I18N.Strings.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string WEBJS_TP0_1 => ResourceManager.GetString("WEBJS_TP0_1", Culture);
        public static string WEBJS_TP0_2 => ResourceManager.GetString("WEBJS_TP0_2", Culture);
        public static string WEBJS_TP0_3 => ResourceManager.GetString("WEBJS_TP0_3", Culture);
        public static string WEBJS_TP0_4 => ResourceManager.GetString("WEBJS_TP0_4", Culture);
    }
}
