/*
 * Exposes an install directory's current state file as a Maybe<XDocument>; callers must test
 * HasValue, because Value throws on None.
 */
namespace ValteMex.Orion.Packages
{
    using System.Xml.Linq;

    using ValteMex.Packaging.Contract;

    public static class OrionStateManager
    {
        public static Maybe<XDocument> GetCurrentStateFile(string orionInstallDirectory)
        {
            return Maybe.None<XDocument>();
        }
    }
}
