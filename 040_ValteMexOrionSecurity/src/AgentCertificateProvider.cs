/*
 * Supplies the agent certificate, which is the first certificate in the local-machine store
 * "ValteMex Agent" whose subject starts with "CN=SWI-Orion-Agent". If none matches, it throws
 * CertificateNotFoundException.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace ValteMex.Orion.Security
{
    public class AgentCertificateProvider : ICertificateProvider
    {
        /// <summary>
        /// The scan runs once and its result is cached for the process. Under PublicationOnly,
        /// concurrent first calls may each scan the store, and a thrown exception is not cached, so
        /// a later call retries.
        /// </summary>
        private static readonly Lazy<X509Certificate2> _agentCertificate = new Lazy<X509Certificate2>(GetAgentCertificateFromSystem, LazyThreadSafetyMode.PublicationOnly);

        public X509Certificate2 GetCertificate()
        {
            return _agentCertificate.Value;
        }

        private static X509Certificate2 GetAgentCertificateFromSystem()
        {
            var store = new X509Store(@"ValteMex Agent", StoreLocation.LocalMachine);
            store.Open(OpenFlags.OpenExistingOnly);
            try
            {
                foreach (X509Certificate2 cert in store.Certificates)
                {
                    if (cert.Subject.StartsWith("CN=SWI-Orion-Agent"))
                        return cert;
                }

                throw new CertificateNotFoundException($"Can't get Orion agent certificate from system");
            }
            finally
            {
                store.Close();
            }
        }
    }
}
