// Fetches the licensing web service's X.509 certificate from its HTTPS endpoint (through the given proxy), so
// that the service credential can be set on the SOAP client.
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace ValteMex.Licensing.Framework
{
    internal static class CertificateHandling
    {
        private const string CertificateEndpoint = "https://licenseserver.example/Licensing/larw3td.svc";

        internal static X509Certificate2 RetrieveCertificateFromWeb(HttpProxyDetails proxyDetails)
        {
            var request = (HttpWebRequest)WebRequest.Create(CertificateEndpoint);
            request.Method = "HEAD";
            if (proxyDetails != null && proxyDetails.UseProxy && !string.IsNullOrEmpty(proxyDetails.Address))
            {
                var proxy = new WebProxy(proxyDetails.Address, false);
                if (proxyDetails.UseAuthentication)
                    proxy.Credentials = new NetworkCredential(proxyDetails.Username, proxyDetails.Password, proxyDetails.Domain);
                request.Proxy = proxy;
            }
            try
            {
                using (request.GetResponse())
                {
                }
            }
            catch (WebException e) when (e.Response != null)
            {
                // An HTTP error still comes after the TLS handshake that carried the certificate.
                e.Response.Close();
            }
            if (request.ServicePoint.Certificate == null)
                throw new WebException("The licensing server sent no certificate.");
            return new X509Certificate2(request.ServicePoint.Certificate);
        }
    }
}
