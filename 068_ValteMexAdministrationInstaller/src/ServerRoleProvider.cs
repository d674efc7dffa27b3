/*
 * Caches the server role reported by the type detector and detects it lazily on the first read.
 * Refresh runs detection again, and the setter replaces the cached role directly.
 */
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Installer
{
    public class ServerRoleProvider : IServerRoleProvider
    {
        private readonly IOrionServerTypeDetector serverTypeDetector;

        private ServerRole installationRole;

        public ServerRoleProvider(IOrionServerTypeDetector serverTypeDetector)
        {
            Require.NotNull(serverTypeDetector, nameof(serverTypeDetector));

            this.serverTypeDetector = serverTypeDetector;
        }

        public ServerRole InstallationRole
        {
            get
            {
                // While the stored role is null, every read runs detection again. This happens
                // whether the role was never set, was assigned null or came back null from the
                // detector.
                if (installationRole == null)
                {
                    Refresh();
                }

                return installationRole;
            }

            set
            {
                installationRole = value;
            }
        }

        public void Refresh()
        {
            installationRole = serverTypeDetector.GetOrionServerType();
        }
    }
}
