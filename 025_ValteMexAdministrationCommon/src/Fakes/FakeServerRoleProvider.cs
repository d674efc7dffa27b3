using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Common.Installer.Session;

namespace ValteMex.Administration.Common.Fakes
{
    public class FakeServerRoleProvider : IServerRoleProvider
    {
        public void Refresh()
        {
        }

        /// <summary>
        /// Defaults to a main poller role with the flag off; settable for tests.
        /// </summary>
        public ServerRole InstallationRole { get; set; } = new ServerRole(OrionServerType.MainPoller, false);
    }
}
