namespace ValteMex.Orion.Common.CertificateManager
{
    using System.Security.Cryptography.X509Certificates;

    /// <summary>
    /// Keeps one certificate per friendly name in the local machine's personal store: a new
    /// certificate replaces the ones stored under that name, a null certificate only removes them.
    /// </summary>
    public abstract class CertificateManagerBase
    {
        protected static X509Certificate2 CreateCertificateFromBytes(byte[] certificateBytes)
        {
            return new X509Certificate2(certificateBytes, (string)null,
                X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet | X509KeyStorageFlags.Exportable);
        }

        protected void ReplaceCertificate(X509Certificate2 certificate, string friendlyName)
        {
            using (var store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
            {
                store.Open(OpenFlags.ReadWrite);
                foreach (var stored in store.Certificates)
                {
                    if (stored.FriendlyName == friendlyName)
                    {
                        store.Remove(stored);
                    }
                }

                if (certificate != null)
                {
                    certificate.FriendlyName = friendlyName;
                    store.Add(certificate);
                }
            }
        }
    }
}
