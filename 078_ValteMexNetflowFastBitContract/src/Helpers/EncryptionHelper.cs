/*
 * Encrypts strings with Windows DPAPI and reverses the encryption. Text becomes UTF-8 bytes, is
 * protected at machine scope with the same entropy in both directions, and is then Base64-encoded;
 * decryption runs these steps backwards.
 */
using System.Security.Cryptography;

namespace ValteMex.Netflow.FastBit.Contract.Helpers
{
    internal static class EncryptionHelper
    {
        private static readonly byte[] aditionalEntropy = {0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};
        public static string EncryptData(string data)
        {
            byte[] dataBytes = System.Text.Encoding.UTF8.GetBytes(data);
            // LocalMachine scope binds the result to this computer rather than to one user
            // account.
            byte[] protectedData = ProtectedData.Protect(dataBytes, aditionalEntropy, DataProtectionScope.LocalMachine);

            return System.Convert.ToBase64String(protectedData);
        }

        public static string DecryptData(string data)
        {
            byte[] protectedBytes = System.Convert.FromBase64String(data);
            // FromBase64String throws FormatException on non-Base64 input, and Unprotect throws
            // CryptographicException for data that was protected on another machine or altered.
            byte[] bytes = ProtectedData.Unprotect(protectedBytes, aditionalEntropy, DataProtectionScope.LocalMachine);

            return System.Text.Encoding.UTF8.GetString(bytes);
        }
    }
}
