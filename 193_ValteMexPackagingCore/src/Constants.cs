namespace ValteMex.Packaging.Core
{
    /// <summary>
    /// Names of the package file format.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Extension of the package files in a repository folder.
        /// </summary>
        public const string PackageExtension = ".opkg";

        /// <summary>
        /// Relationship type (after Namespaces.PackageRelationshipNamespace) of the manifest part.
        /// </summary>
        public const string ManifestRelationshipType = "manifest";
    }

    /// <summary>
    /// XML namespaces of the package format.
    /// </summary>
    public static class Namespaces
    {
        public const string PackageRelationshipNamespace = "http://schemas.valtemex.com/packaging/relationships/";

        /// <summary>
        /// Namespace of the packaging XML documents (current state, tasks, manifest sections).
        /// </summary>
        public const string OrionPackagesNamespace = "http://schemas.valtemex.com/orion/packages";
    }

    /// <summary>
    /// Content types of package parts.
    /// </summary>
    public static class ContentTypes
    {
        public const string Default = "application/octet-stream";
    }
}
