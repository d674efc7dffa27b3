/*
 * Builds a net.tcp endpoint URI from a service type, a host and a feature name, and creates a base
 * NetTcpBinding whose name is optional.
 */
using System.ServiceModel;

namespace ValteMex.Administration.Contract.WCF
{
    public interface IWcfEndpointHelper
    {
        string GetNetTcpEndointUri<TService>(string hostname, string featureName);

        NetTcpBinding CreateBaseBinding(string bindingName = null);
    }
}
