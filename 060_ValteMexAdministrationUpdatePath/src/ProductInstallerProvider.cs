/*
 * Filters a product's installer list down to entries whose install type is one of six installable
 * resource kinds. A new list is returned, empty when nothing matches. Because the method is
 * virtual, a subclass can change the selection.
 */
using System.Collections.Generic;
using System.Linq;

using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdatePathResolver
{
    public class ProductInstallerProvider : IProductInstallerProvider
    {
        public virtual IList<InstallerModel> FindInstaller(ProductModel productDefinition)
        {
            return productDefinition.Installers.Where(IsInstaller).ToList();
        }

        private static bool IsInstaller(InstallerModel installerModel)
        {
            // Any type outside these six, for example a non-installer resource, is excluded.
            return installerModel.InstallType == ResourceType.Installer ||
                   installerModel.InstallType == ResourceType.HotfixInstaller ||
                   installerModel.InstallType == ResourceType.PatchInstaller ||
                   installerModel.InstallType == ResourceType.Msi ||
                   installerModel.InstallType == ResourceType.Msp ||
                   installerModel.InstallType == ResourceType.Deb;
        }
    }
}
