/*
 * Holds the roots file extension, written without a leading dot.
 */
namespace ValteMex.Orion.Packages
{
    public static class OrionConstants
    {
        public static readonly string RootsFileExtension = "roots";
    }
}
