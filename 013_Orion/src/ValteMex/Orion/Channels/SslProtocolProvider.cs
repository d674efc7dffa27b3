/*
 * Reads the SSL protocol default that WCF's TcpTransportSecurity.SslProtocols declares through its
 * DefaultValue attribute, else returns TLS 1.0, 1.1 and 1.2 combined.
 */
using System.Reflection;
using System.ServiceModel;

namespace ValteMex.Orion.Channels
{
    public static class SslProtocolProvider
    {
        public static System.Security.Authentication.SslProtocols GetDefaultProtocols()
        {
            var defaultValue = typeof(TcpTransportSecurity)
                .GetProperty(nameof(TcpTransportSecurity.SslProtocols))?
                .GetCustomAttribute<System.ComponentModel.DefaultValueAttribute>()?.Value;

            // The null-conditional chain gives null when the property or its attribute is missing,
            // which leads to the fallback.
            if (defaultValue != null)
            {
                return (System.Security.Authentication.SslProtocols)defaultValue;
            }

            return System.Security.Authentication.SslProtocols.Tls
                   | System.Security.Authentication.SslProtocols.Tls11
                   | System.Security.Authentication.SslProtocols.Tls12;
        }
    }
}
