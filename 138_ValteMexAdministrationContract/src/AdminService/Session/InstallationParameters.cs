/*
 * Holds the catalog version, chosen packages and session type that a caller supplies to start an
 * installation.
 */
using Newtonsoft.Json;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Contract.AdminService.Session
{
    public class InstallationParameters
    {
        public int ProductCatalogVersion { get; set; }

        public PackageReference[] SelectedProducts { get; set; }
        public InstallationSessionType SessionType { get; set; }
    }
}
