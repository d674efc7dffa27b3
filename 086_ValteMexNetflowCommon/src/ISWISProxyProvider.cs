/*
 * Hands out SWIS connection proxies, one with limitations and one without, and typed SwisContext
 * instances.
 */
using ValteMex.InformationService.Linq;
using ValteMex.Orion.Core.Common.Swis;

namespace ValteMex.Netflow.Common
{
    public interface ISWISProxyProvider
    {
        SwisConnectionProxy GetProxy();
        SwisConnectionProxy GetProxyNoLimitations();
        T GetContext<T>() where T : SwisContext;
    }
}
