/*
 * Abstraction for creating business-layer service proxies, with or without retry parameters;
 * BusinessLayerFactory implements it.
 */
using ValteMex.ApiProxyFactory;

namespace ValteMex.Netflow.Contracts
{
    public interface IBusinessLayerFactory
    {
        IApiProxy<INTABusinessLayerService> Create();

        IApiProxy<INTABusinessLayerService> Create(BusinessLayerFactoryParameters parameters);
    }
}
