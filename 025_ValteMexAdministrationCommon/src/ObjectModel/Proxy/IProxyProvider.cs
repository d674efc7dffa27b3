/*
 * Builds an IWebProxy from a given ProxySettings value.
 */
using System.Net;

namespace ValteMex.Administration.Common.ObjectModel.Proxy
{
    public interface IProxyProvider
    {
        IWebProxy CreateProxy(ProxySettings settings);
    }
}
