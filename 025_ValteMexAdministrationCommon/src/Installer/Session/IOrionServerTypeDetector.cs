/*
 * Contract detecting the role of this server as a ServerRole value.
 */
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.Common.Installer.Session
{
    public interface IOrionServerTypeDetector
    {
        ServerRole GetOrionServerType();
    }
}
