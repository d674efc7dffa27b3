/*
 * Builds WCF client channels that authenticate in both directions with certificates: the client
 * presents a certificate from the local machine's personal store, and a custom validator checks
 * the service's certificate. CreateProxy opens a new ChannelFactory on every call and returns one
 * channel from it. The endpoint identity, the client certificate lookup and the validator all use
 * the same CertificateName constant.
 */
using System;
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace ValteMex.Administration.Contract.WCF
{
    public class ProxyFactory : IProxyFactory
    {
        public const string CertificateName = "ValteMex-Orion";

        public T CreateProxy<T>(string address, Binding binding)
        {
            // new Uri throws UriFormatException for a malformed address before any channel work
            // starts.
            ChannelFactory<T> channelFactory = CreateSecureFactory<T>(new Uri(address), binding);
            channelFactory.Open();
            return channelFactory.CreateChannel();
        }

        private ChannelFactory<T> CreateSecureFactory<T>(Uri uri, Binding binding)
        {
            EndpointIdentity endpointIdentity = EndpointIdentity.CreateDnsIdentity(CertificateName);
            // The DNS identity tells WCF which name the service certificate must carry for this
            // endpoint.
            EndpointAddress address = new EndpointAddress(uri, endpointIdentity, Array.Empty<AddressHeader>());

            ChannelFactory<T> channelFactory = new ChannelFactory<T>(binding, address)
            {
                Credentials =
                {
                    ServiceCertificate =
                    {
                        Authentication =
                        {
                            CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.Custom,
                            CustomCertificateValidator = new ClientSideCertificateValidator()
                        }
                    }
                }
            };

            // Looks the certificate up by subject name in LocalMachine\My, so the process needs
            // access to that store, and the call throws when no certificate matches.
            channelFactory.Credentials.ClientCertificate.SetCertificate(StoreLocation.LocalMachine, StoreName.My, X509FindType.FindBySubjectName, CertificateName);
            return channelFactory;
        }

        private class ClientSideCertificateValidator : X509CertificateValidator
        {
            public override void Validate(X509Certificate2 certificate)
            {
                // First, the certificate's simple name must equal CertificateName, compared
                // without regard to case.
                if (certificate == null ||
                    !string.Equals(certificate.GetNameInfo(X509NameType.SimpleName, false), CertificateName, StringComparison.OrdinalIgnoreCase))
                {
                    throw new SecurityTokenValidationException("The service certificate is not trusted.");
                }

                // The self-signed certificate is installed on every server: the service must present that one.
                using (var store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
                {
                    store.Open(OpenFlags.ReadOnly);
                    // Then a certificate with the same thumbprint must be in the local machine
                    // store, so one with the right name but a different key fails here.
                    if (store.Certificates.Find(X509FindType.FindByThumbprint, certificate.Thumbprint, false).Count == 0)
                    {
                        throw new SecurityTokenValidationException("The service certificate is not trusted.");
                    }
                }
            }
        }
    }
}
