/*
 * Creates ITopologyBusinessLayer proxies, either without naming an engine or for a given engine
 * ID.
 */
using ValteMex.ApiProxyFactory;

namespace ValteMex.Topology.Common
{
    public interface ITopologyBusinessLayerProxyFactory
    {
        IApiProxy<ITopologyBusinessLayer> Create();

        IApiProxy<ITopologyBusinessLayer> Create(int engineId);
    }
}
