/*
 * Declares a factory that builds a typed API proxy from a service directory query.
 */
namespace ValteMex.ApiProxyFactory.ServiceDirectory.Contract
{
    public interface IServiceProxyFactory<in TServiceDirectoryQuery>
        where TServiceDirectoryQuery : ServiceDirectoryQuery
    {
        IApiProxy<TApi> CreateApiProxy<TApi>(TServiceDirectoryQuery serviceDirectoryQuery) where TApi : class;
    }
}
