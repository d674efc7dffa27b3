/*
 * Creates InstallPathValidator instances: the provider passes its single IFolderAttributesDetector
 * to every validator it creates, and each validator stores its path with a trailing backslash for
 * Validate to check.
 */
namespace ValteMex.Administration.Installer.Utils
{
    public class InstallPathValidatorProvider : IInstallPathValidatorProvider
    {
        private readonly IFolderAttributesDetector folderAttributesDetector;

        public InstallPathValidatorProvider(IFolderAttributesDetector folderAttributesDetector)
        {
            this.folderAttributesDetector = folderAttributesDetector;
        }

        public InstallPathValidator GetForPath(string path)
        {
            return new InstallPathValidator(path, folderAttributesDetector);
        }
    }

    public partial class InstallPathValidator
    {
        private readonly IFolderAttributesDetector folderAttributesDetector;

        private string InstallPath { get; set; }

        public InstallPathValidator(string path, IFolderAttributesDetector folderAttributesDetector)
        {
            this.folderAttributesDetector = folderAttributesDetector;
            // Without the backslash, a bare drive such as "D:" would resolve through GetFullPath
            // to that drive's current directory instead of its root.
            this.InstallPath = path + "\\"; //Need a trailing path character to test the full install <path>
        }
    }
}
