/*
 * Turns the per-version TLS and SSL switches in PropSettings into one protocol setting string by
 * adding a fixed number for each version that is switched on.
 */
using System.Net.NetworkInformation;

using ValteMex.SyslogServer.Engine.VB6_DTOs;

using log4net;

namespace ValteMex.SyslogServer.Engine.Implementation
{
    internal class IpDaemonConfiguration
    {
        internal string GetSslEnabledProtocols(PropSettings settings)
        {
            var sslProtocolFlags = 0;
            if (settings.InputTLS12 == 1)
            {
                sslProtocolFlags += 3072;
            }

            if (settings.InputTLS11 == 1)
            {
                sslProtocolFlags += 768;
            }

            if (settings.InputTLS10 == 1)
            {
                sslProtocolFlags += 192;
            }

            if (settings.InputTLSSSL30 == 1)
            {
                sslProtocolFlags += 48;
            }

            if (settings.InputTLSSSL20 == 1)
            {
                sslProtocolFlags += 12;
            }

            // A switch counts only when it is exactly 1. With TLS 1.2 and TLS 1.1 on, the sum is
            // 3072 + 768 = 3840, giving "SSLEnabledProtocols=3840"; with every switch off, the sum
            // stays 0 and an empty string is returned.
            return sslProtocolFlags > 0 ? $"SSLEnabledProtocols={sslProtocolFlags}" : string.Empty;
        }
    }
}
