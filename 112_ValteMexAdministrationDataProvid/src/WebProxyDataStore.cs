/*
 * Keeps proxy settings in memory. It starts with default ProxySettings and CanUseProxy false, and
 * any SetSettings call, whatever the value, stores it and switches CanUseProxy to true for the
 * life of the instance.
 */
using ValteMex.Administration.Common.ObjectModel.Proxy;

namespace ValteMex.Administration.DataProviders
{
    public class WebProxyDataStore : IProxyDataStore
    {
        private ProxySettings settings = new ProxySettings();
        private bool canUseProxy = false;
        public bool CanUseProxy()
        {
            return this.canUseProxy;
        }

        public void SetSettings(ProxySettings value)
        {
            this.settings = value;
            this.canUseProxy = true;
        }

        public ProxySettings GetSettings()
        {
            return this.settings;
        }
    }
}
