/*
 * Restarts the admin service, or downloads and installs asynchronously for a named host with
 * cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace ValteMex.Administration.AdminService
{
    internal interface IAdminServiceManager
    {
        void Restart();

        Task<bool> DownloadAndInstallAsync(string hostName, CancellationToken cancel);
    }
}
