/*
 * Turns an artifact XML document into an IInstalledPackageProvider. LoadCurrentState returns a new
 * private CurrentState on each call, and that object's GetAllInstalled yields an empty sequence.
 */
namespace ValteMex.Packaging.Core.State.Artifacts
{
    using ValteMex.Packaging.Contract;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using System.Linq;

    public class ArtifactManager
    {
        public IInstalledPackageProvider LoadCurrentState(XDocument xdoc)
        {
            return new CurrentState();
        }

        private class CurrentState : IInstalledPackageProvider
        {
            public IEnumerable<IInstalledPackageInfo> GetAllInstalled()
            {
                return Enumerable.Empty<IInstalledPackageInfo>();
            }
        }
    }
}
