/*
 * Builds NetTcp endpoint URIs from a host, a feature name and a service interface's name, and
 * creates the base NetTcp binding that the proxy factories then secure and time.
 */
using System;
using System.ServiceModel;

namespace ValteMex.Administration.Contract.WCF
{
    public class WcfEndpointHelper : IWcfEndpointHelper
    {
        /// <summary>
        /// Port 17777 is fixed; for example, host "srv01", feature "ServiceManager" and
        /// IServiceManagerService give a URI on srv01:17777 ending in
        /// /ServiceManager/IServiceManagerService.
        /// </summary>
        private const string netTcpEnpointBaseAddressFormat = "net.tcp://{0}:17777/orion/AdminService/{1}/{2}";

        public string GetNetTcpEndointUri<TService>(string hostname, string featureName)
        {
            return GetEndpointUri<TService>(netTcpEnpointBaseAddressFormat, hostname, featureName);
        }

        public NetTcpBinding CreateBaseBinding(string bindingName = null)
        {
            // A non-empty name loads the binding settings of that name from configuration, and the
            // lines below then override its size limits, quotas, port sharing and transfer mode.
            var netTcpBinding = string.IsNullOrEmpty(bindingName) ?  new NetTcpBinding() : new NetTcpBinding(bindingName);
            netTcpBinding.MaxReceivedMessageSize = long.MaxValue;
            netTcpBinding.MaxBufferSize = int.MaxValue;
            netTcpBinding.PortSharingEnabled = true;
            netTcpBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            netTcpBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            netTcpBinding.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
            netTcpBinding.ReaderQuotas.MaxDepth = int.MaxValue;
            // Streamed transfer lets large messages flow without being buffered whole, which the
            // maximal size limits above allow.
            netTcpBinding.TransferMode = TransferMode.Streamed;
            return netTcpBinding;
        }

        private string GetEndpointUri<TService>(string enpointBaseAddressFormat, string hostname, string featureName)
        {
            var type = typeof(TService);
            // Only interfaces are accepted, because the interface's short name without its
            // namespace becomes the last URI segment.
            if (!type.IsInterface)
                throw new NotSupportedException(string.Format("TService must be an Interface, but is '{0}'", type.FullName));

            return string.Format(enpointBaseAddressFormat, hostname, featureName, type.Name);
        }
    }
}
