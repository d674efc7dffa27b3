using System.IO;
using System.Xml.Linq;
using ValteMex.Packaging.Contract;
using ValteMex.Packaging.Core.State.Artifacts;

namespace ValteMex.Packaging.Core
{
    /// <summary>
    /// Keeps the installed packages in the current-state file (the artifacts document).
    /// </summary>
    public class CurrentStateManager : ICurrentStateManager
    {
        private readonly string currentStateFile;

        public CurrentStateManager(string currentStateFile)
        {
            ParameterCheck.IsNotNull(currentStateFile, nameof(currentStateFile));
            this.currentStateFile = currentStateFile;
        }

        /// <summary>
        /// No file yet means nothing is installed.
        /// </summary>
        public IInstalledPackageProvider LoadCurrentState()
        {
            var artifactManager = new ArtifactManager();
            if (!File.Exists(currentStateFile))
            {
                return artifactManager.EmptyCurrentState();
            }

            return artifactManager.LoadCurrentState(XDocument.Load(currentStateFile));
        }
    }
}
