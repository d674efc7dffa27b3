/*
 * Holds a settable installation role; Refresh takes no arguments and returns nothing.
 */
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.Common.Installer.Session
{
    public interface IServerRoleProvider
    {
        ServerRole InstallationRole { get; set; }
        void Refresh();
    }
}
