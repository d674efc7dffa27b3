/*
 * Admits only RTM-stage packages. The stage overload checks membership in a one-element array, and
 * the ProductModel overload passes the package's Stage to it. Adding a stage to allowed widens
 * both overloads.
 */
using System.Linq;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdatePathResolver.WebPua
{
    public class WebPuaProductStageFilter : IProductStageFilter
    {
        private readonly ProductStage[] allowed =
            {
                ProductStage.Rtm
            };

        public bool Allow(ProductStage stage)
        {
            return allowed.Contains(stage);
        }

        public bool Allow(ProductModel package)
        {
            return Allow(package.Stage);
        }
    }
}
