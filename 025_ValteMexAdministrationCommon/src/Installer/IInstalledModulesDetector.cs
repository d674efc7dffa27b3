using System.Collections.Generic;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Common.Installer
{
    /// <summary>
    ///     Detects modules installed on the scalability node (not on the main poller)
    /// </summary>
    public interface IInstalledModulesDetector
    {
        /// <summary>
        /// Looks at the scalability node only, so the main poller's modules are not included.
        /// </summary>
        IReadOnlyList<ProductModel> DetectInstalledModules();
    }
}
