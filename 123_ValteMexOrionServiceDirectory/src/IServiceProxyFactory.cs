/*
 * Declares creation of a typed API proxy from a service directory query.
 */
using ValteMex.ApiProxyFactory;

namespace ValteMex.Orion.ServiceDirectory
{
    public interface IServiceProxyFactory
    {
        IApiProxy<TApi> CreateApiProxy<TApi>(ServiceDirectoryQuery serviceDirectoryQuery) where TApi : class;
    }
}
