/*
 * Stores and returns ProxySettings and tells whether a proxy may be used.
 */
namespace ValteMex.Administration.Common.ObjectModel.Proxy
{
    public interface IProxyDataStore
    {
        bool CanUseProxy();
        void SetSettings(ProxySettings value);
        ProxySettings GetSettings();
    }
}
