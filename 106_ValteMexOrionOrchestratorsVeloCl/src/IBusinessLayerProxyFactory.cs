/*
 * Contract for factories that create API proxies to a business-layer service, either for a given
 * engine id or with the engine chosen by the implementation.
 */
using ValteMex.ApiProxyFactory;
using ValteMex.Orion.ServiceDirectory;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Common
{
    public interface IBusinessLayerProxyFactory<TBusinessLayerService>
        where TBusinessLayerService : IBusinessLayerService
    {
        string BusinessLayerServiceId { get; }

        IApiProxy<TBusinessLayerService> Create();

        IApiProxy<TBusinessLayerService> Create(int engineId);
    }
}
