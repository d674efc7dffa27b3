/*
 * Starts an installation for a given host name.
 */
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.Common.Operations
{
    public interface IInstallationStarter
    {
        void Start(string hostname);
    }
}
