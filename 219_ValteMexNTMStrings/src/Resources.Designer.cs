// The product string library ValteMex.NTM.Strings is not in the tree; this holds the strings that the
// topology calculation (175) reads, in the generator's public form.
namespace ValteMex.NTM.Strings
{
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("ValteMex.NTM.Strings.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string LSLIBCODE_AC0_1 => ResourceManager.GetString("LSLIBCODE_AC0_1", Culture);
        public static string LSLIBCODE_VB0_99 => ResourceManager.GetString("LSLIBCODE_VB0_99", Culture);
        public static string LSLIBCODE_VB0_100 => ResourceManager.GetString("LSLIBCODE_VB0_100", Culture);
    }
}
