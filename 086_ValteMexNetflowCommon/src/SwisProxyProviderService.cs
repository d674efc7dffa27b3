/*
 * Hands out SWIS connection proxies from either the pool's default creator or its system creator.
 * Typed SWIS contexts are built over a proxy from the default creator.
 */
using ValteMex.InformationService.Linq;
using ValteMex.Orion.Core.Common.Swis;

namespace ValteMex.Netflow.Common
{
    public class SwisProxyProviderService : ISWISProxyProvider
    {
        public SwisConnectionProxy GetProxy()
        {
            return SwisConnectionProxyPool.GetCreator().CreateSwisConnection();
        }

        public SwisConnectionProxy GetProxyNoLimitations()
        {
            return SwisConnectionProxyPool.GetSystemCreator().CreateSwisConnection();
        }

        public T GetContext<T>() where T : SwisContext
        {
            return SwisContextFactory.CreateContext<T>(this.GetProxy());
        }
    }
}
