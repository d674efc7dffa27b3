// The product's default-brand resource library ValteMex.Orion.Branding is not in the tree; this
// holds the default brand's texts that BrandingResourceManager (017) falls back to, in the
// generator's public form.
namespace ValteMex.Orion.Branding
{
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("ValteMex.Orion.Branding.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture { get; set; }
    }
}
