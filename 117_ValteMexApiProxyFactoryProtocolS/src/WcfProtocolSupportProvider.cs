/*
 * Reports the available protocol handlers by yielding a single net.tcp handler, with a new
 * instance on each enumeration.
 */
using System.Collections.Generic;
using ValteMex.ApiProxyFactory.ProtocolSupport.Wcf.Internal;

namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf
{
    public class WcfProtocolSupportProvider : IProtocolSupportProvider
    {
    
        public IEnumerable<IProtocolSupport> GetSupportedProtocols()
        {
            yield return new NetTcpProtocolSupport();
        }
    }
}
