using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.UpdatePathResolver
{
    public partial class InstallChainCreator
    {
        /// <summary>
        /// The installers of every package on the path, in path order; a package already in the
        /// current setup is installed as an upgrade.
        /// </summary>
        private IEnumerable<InstallChainItem> CreateInstallChainWithRequirements(IEnumerable<ProductModel> fullPackagePath) =>
            fullPackagePath.SelectMany(x => this.installChainItemProvider.GetInstallChainItem(x, IsInCurrentSetup(x)));
    }
}
