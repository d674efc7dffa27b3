/*
 * Abstracts IIS site management through Microsoft.Web.Administration: finding, inspecting,
 * stopping and removing sites, and clearing a web directory.
 */
using Microsoft.Web.Administration;

namespace ValteMex.Administration.Utils
{
    public interface IWebSiteManager
    {
        Site FindSite(string siteName);

        ApplicationPool GetApplicationPool(Site site);

        ObjectState GetSiteStatus(Site site);

        void StopSite(Site site);

        bool RemoveWebSite(string siteName, string alternativeInstallPath, bool removeWebDir);
        void ClearWebDirectory(string path);
    }
}
