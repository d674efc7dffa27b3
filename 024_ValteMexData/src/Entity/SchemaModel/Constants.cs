/*
 * Holds fixed property names used by the schema model as string constants, so that each name is
 * spelled out in one place.
 */
namespace ValteMex.Data.Entity.SchemaModel
{
    internal class Constants
    {
        public const string InstanceSiteIdPropertyName = "InstanceSiteId";

        public const string InstanceTypeProperty = "InstanceType";

        public const string UriProperty = "Uri";

        public const string AncestorDisplayNamesProperty = "AncestorDisplayNames";

        public const string AncestorDetailsUrlsProperty = "AncestorDetailsUrls";
    }
}
