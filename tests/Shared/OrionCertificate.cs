using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace Tests.Shared
{
    /// <summary>
    /// The installation's certificate (CN=ValteMex-Orion in the machine's personal store), which the
    /// WCF clients load before they open a channel; added unless the machine has one. It stays in the
    /// store, as an installation leaves it: test assemblies that run at the same time share it.
    /// </summary>
    internal static class OrionCertificate
    {
        public static void Ensure()
        {
            // Test assemblies run at once: one adds the certificate, the others find it.
            using (global::Shared.MachineFileLock.Take(System.IO.Path.GetTempPath(), "orion-cert.test.lock"))
                EnsureAdded();
        }

        private static void EnsureAdded()
        {
            var store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadWrite);
            try
            {
                if (store.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, "CN=ValteMex-Orion", false).Count > 0)
                    return;

                string dir = Path.Combine(Path.GetTempPath(), "orion-cert-" + System.Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                string pfx = Path.Combine(dir, "orion.pfx");
                var psi = new ProcessStartInfo("makecert", "-r -n \"CN=ValteMex-Orion\" -p12 \"" + pfx + "\" test \"" + Path.Combine(dir, "orion.cer") + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                };
                using (var p = Process.Start(psi))
                {
                    p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                }
                store.Add(new X509Certificate2(pfx, "test", X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet));
                Directory.Delete(dir, true);
            }
            finally
            {
                store.Close();
            }
        }
    }
}
