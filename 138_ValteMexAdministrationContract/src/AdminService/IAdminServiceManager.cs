/*
 * Requests that a caller can make of the admin service.
 */
namespace ValteMex.Administration.Contract.AdminService
{
    public interface IAdminServiceManager
    {
        void RequestRestart();
        void RequestRestartSwaWebsite();
        void RequestResetDbConnection();
    }
}
