/*
 * Wraps DPAPI with machine scope and no extra entropy, so any process on this machine can
 * unprotect the data, but other machines cannot.
 */
using System.Security.Cryptography;

namespace ValteMex.Orion.Security.KeyManagement
{
    internal class ProtectedDataHandler : IProtectedDataHandler
    {
        public byte[] Unprotect(byte[] encryptedData)
        {
            return ProtectedData.Unprotect(encryptedData, null, DataProtectionScope.LocalMachine);
        }

        public byte[] Protect(byte[] userData)
        {
            return ProtectedData.Protect(userData, null, DataProtectionScope.LocalMachine);
        }
    }
}
