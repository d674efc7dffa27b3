namespace ValteMex.Compatibility.Framework.Resources
{
    internal class Strings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("ValteMex.Compatibility.Framework.Resources.Strings", typeof(Strings).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string PRODUCT_REQUIRES_HIGHER_VERSION_OF_ANOTHER_PRODUCT => ResourceManager.GetString("PRODUCT_REQUIRES_HIGHER_VERSION_OF_ANOTHER_PRODUCT", Culture);
        internal static string PRODUCT_IS_NOT_INSTALLED_ON_MAIN_SERVER => ResourceManager.GetString("PRODUCT_IS_NOT_INSTALLED_ON_MAIN_SERVER", Culture);
        internal static string PRODUCT_TYPE_IS_NOT_COMPATIBLE_WITH_ANOTHER => ResourceManager.GetString("PRODUCT_TYPE_IS_NOT_COMPATIBLE_WITH_ANOTHER", Culture);
        internal static string PRODUCT_TYPE_IS_NOT_SUPPORTED => ResourceManager.GetString("PRODUCT_TYPE_IS_NOT_SUPPORTED", Culture);
    }
}
