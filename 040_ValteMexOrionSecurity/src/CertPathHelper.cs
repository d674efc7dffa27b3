/*
 * Works out the file path of a certificate's machine-level RSA private key under the MachineKeys
 * folder in common application data. Callers pass a certificate, or a subject name or thumbprint
 * that is looked up in the LocalMachine personal store. The managed CSP key container info is
 * tried first. If it throws or yields nothing, the container name is read from the certificate's
 * native key provider property, and the file name is rebuilt from an MD5-based prefix and the
 * machine GUID. Most failures are logged at debug level and returned as null.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.Win32;
using ValteMex.Logging;

namespace ValteMex.Orion.Security
{
    public static class CertPathHelper
    {
        private static readonly Log _log = new Log();

        /// <summary>
        /// Falls back to the native route when the managed one throws, when the key is not a CSP
        /// key, or when it has no unique container name; only the throwing case is logged. A
        /// missing private key is logged but does not stop either route.
        /// </summary>
        public static string GetSystemKeyPath(X509Certificate2 cert)
        {
            if (!cert.HasPrivateKey)
            {
                _log.DebugFormat("cert.HasPrivateKey is set to false (certificate:'{0}')!", cert.Subject);
            }

            // Counts completed steps so the catch can report which call threw: 0 is reading
            // PrivateKey, 1 the container info, 2 the unique name, and 3 building the path.
            int ctr = 0;

            try
            {
                ICspAsymmetricAlgorithm privKey = cert.PrivateKey as ICspAsymmetricAlgorithm;

                ctr++;

                if (privKey != null)
                {
                    CspKeyContainerInfo info = privKey.CspKeyContainerInfo;

                    ctr++;

                    string fileName = info.UniqueKeyContainerName;

                    ctr++;

                    if (fileName != null)
                    {
                        return Path.Combine(GetRsaMachineKeyPath(), fileName);
                    }
                }
            }
            catch (Exception ex)
            {
                string error;

                switch (ctr)
                {
                    case 0:
                        error = "Unable to fetch private key object from certificate";
                        break;

                    case 1:
                        error = "Unable to fetch key container info from provider";
                        break;

                    case 2:
                        error = "Unable to fetch private key filename from key container info";
                        break;

                    default:
                        error = "Unexpected error fetching private key path from provider";
                        break;
                }

                _log.Debug(string.Format(error + " (certificate:'{0}').", cert.Subject), ex);
            }

            CspParameters cspParams = new CspParameters();

            // Native errors other than a missing property throw out of this method, because this
            // call is outside any try.
            if (!GetPrivateKeyInfo(cert.Handle, ref cspParams))
            {
                _log.DebugFormat("Unable to fetch private key details (certificate: '{0}').", cert.Subject);

                return null;
            }
            
            // A null container name becomes empty. Lowercasing here and again in
            // GetRsaKeyContainerPrefix means letter case never changes the computed file name.
            string containerName = (cspParams.KeyContainerName ?? string.Empty).ToLowerInvariant();

            try
            {
                // Registry or hashing failures inside this call are caught below and reported as
                // null.
                return GetRsaMachineKeyContainerFilename(containerName);
            }
            catch (Exception ex)
            {
                _log.Debug(string.Format("Unable to fetch private key path via fips-non-compliant calculation (certificate:'{0}').", cert.Subject), ex);

                return null;
            }
        }

        public static string GetSystemKeyPath(string subjectName)
        {
            if (subjectName == null) throw new NullReferenceException("subjectName");
            
            X509Store store = null;

            try
            {
                store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
                store.Open(OpenFlags.ReadOnly);

                // Because validOnly is false, expired or untrusted certificates also match. Only
                // the first match is used, and null is returned when there is none.
                var cert = store.Certificates.Find(X509FindType.FindBySubjectName, subjectName, false).OfType<X509Certificate2>().FirstOrDefault();

                return cert != null ? GetSystemKeyPath(cert) : null;
            }
            finally
            {
                store?.Close();
            }
        }

        /// <summary>
        /// Works the same way as the subject-name lookup but matches on thumbprint, rejecting a
        /// null thumbprint with ArgumentNullException.
        /// </summary>
        public static string GetSystemKeyPathByThumbprint(string thumbprint)
        {
            if (thumbprint == null) throw new ArgumentNullException("thumbprint");

            X509Store store = null;

            try
            {
                store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
                store.Open(OpenFlags.ReadOnly);

                var cert = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false).OfType<X509Certificate2>().FirstOrDefault();

                return cert != null ? GetSystemKeyPath(cert) : null;
            }
            finally
            {
                store?.Close();
            }
        }

        private static string GetRsaMachineKeyContainerFilename(string keyContainerName)
        {
            string ctrPrefix = GetRsaKeyContainerPrefix(keyContainerName).ToLower();
            
            // global ID of machine
            string machineGuid = GetMachineGuid();

            // The file name is the lowercase 32-digit hex prefix, an underscore, then the machine
            // GUID exactly as stored in the registry.
            string fileName = ctrPrefix + "_" + machineGuid;

            return Path.Combine(GetRsaMachineKeyPath(), fileName);
        }

        private static string GetRsaMachineKeyPath()
        {
            // Both the managed and the native route build their paths under this MachineKeys
            // folder.
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            return Path.Combine(folderPath, @"Microsoft\Crypto\RSA\MachineKeys");
        }

        private static string GetRsaKeyContainerPrefix(string keyContainerName)
        {
            // Key container is limited to printable ascii chars, so we will go with the simplest
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

            // The name plus a terminating zero byte is hashed, so "abc" hashes the four bytes 61
            // 62 63 00. Any non-ASCII character would be encoded as '?'.
            byte[] toBeHashed = Encoding.ASCII.GetBytes(keyContainerName.ToLower() + '\0');

            byte[] hashResult = md5.ComputeHash(toBeHashed);

            // Flips the byte order inside each of the four 4-byte groups of the 16-byte digest, so
            // bytes 00 01 02 03 become 03 02 01 00.
            for (int i = 0; i < 4; ++i)
            {
                Array.Reverse(hashResult, i * 4, 4);
            }

            return BinaryToHexString(hashResult);
        }

        private static string GetMachineGuid()
        {
            // Reads the 64-bit registry view so a 32-bit process gets the same value. A missing
            // key or value throws here, and the caller's catch turns that into null.
            using (RegistryKey rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
                return rk.GetValue("MachineGuid").ToString();
        }

        /// <summary>
        /// Writes two uppercase hex digits per byte, so 0x0A gives "0A" and the output is twice as
        /// long as the input.
        /// </summary>
        private static string BinaryToHexString(byte[] binary)
        {
            var result = new StringBuilder(binary.Length * 2);

            foreach (var b in binary)
            {
                result.AppendFormat("{0:X2}", b);
            }

            return result.ToString();
        }

        /// <summary>
        /// Reads the certificate context's key provider info property using the two-call pattern,
        /// then copies the provider, container, type, key number and machine-keyset flag into
        /// parameters. It returns false only when the property is absent; other Win32 errors throw.
        /// </summary>
        private static bool GetPrivateKeyInfo(IntPtr safeCertContext,  ref CspParameters parameters)
        {
            SafeLocalAllocHandle pvData = SafeLocalAllocHandle.InvalidHandle;
            uint cbData = 0;
            
            // The first call passes an invalid handle, so only the required buffer size is written
            // to cbData.
            if (!NativeMethods.CertGetCertificateContextProperty(safeCertContext, NativeMethods.CERT_KEY_PROV_INFO_PROP_ID, pvData, ref cbData))
            {
                int err = Marshal.GetLastWin32Error();

                if (err == NativeMethods.CRYPT_E_NOT_FOUND)
                    return false; // private key not available

                throw new CryptographicException(Marshal.GetLastWin32Error()); // generic CryptographicException
            }

            pvData = SafeLocalAllocHandle.Create(cbData); // the following call expects a preallocated buffer

            if (!NativeMethods.CertGetCertificateContextProperty(safeCertContext, NativeMethods.CERT_KEY_PROV_INFO_PROP_ID, pvData, ref cbData))
            {
                int err = Marshal.GetLastWin32Error();

                if (err == NativeMethods.CRYPT_E_NOT_FOUND)
                    return false; // same as above

                throw new CryptographicException(Marshal.GetLastWin32Error()); // should never happen, but just in case
            }

            // The struct and its string fields are marshalled while the buffer is still allocated,
            // before the Dispose below.
            var info = (NativeMethods.CRYPT_KEY_PROV_INFO)Marshal.PtrToStructure(pvData.DangerousGetHandle(), typeof(NativeMethods.CRYPT_KEY_PROV_INFO));

            parameters.ProviderName = info.pwszProvName;
            parameters.KeyContainerName = info.pwszContainerName;
            parameters.ProviderType = (int)info.dwProvType;
            parameters.KeyNumber = (int)info.dwKeySpec;
            // Only the machine-keyset bit is carried over; any other provider flags are dropped.
            parameters.Flags = (info.dwFlags & NativeMethods.CRYPT_MACHINE_KEYSET) == NativeMethods.CRYPT_MACHINE_KEYSET ? CspProviderFlags.UseMachineKeyStore : 0;

            pvData.Dispose();

            return true;
        }
    }
}
