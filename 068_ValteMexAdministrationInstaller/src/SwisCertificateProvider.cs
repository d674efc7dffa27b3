/*
 * Opens a SWIS connection to the given server with the given credentials, invokes
 * GetOrionServerCertificate on Orion.Environment and returns the raw certificate bytes. The
 * factory and the proxy are both disposed after the call, even when it throws.
 */
using ValteMex.Orion.Core.Common.Swis;

namespace ValteMex.Administration.Installer
{
    public class SwisCertificateProvider : ISwisCertificateProvider
    {
        public byte[] GetCertificate(string serverName, string userName, string password)
        {
            using (var swisConnectionProxyFactory = new SwisConnectionProxyFactory(serverName, userName, password))
            using (var swisConnectionProxy = swisConnectionProxyFactory.CreateSwisConnection())
            {
                return swisConnectionProxy.Invoke<byte[]>("Orion.Environment", "GetOrionServerCertificate");
            }
        }
    }
}
