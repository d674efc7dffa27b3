/*
 * Declares a single check that runs against an InstallationSession and returns nothing.
 */
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.ProductCatalog
{
    public interface IPreStagedFilesUpdatesChecker
    {
        void Check(InstallationSession session);
    }
}
