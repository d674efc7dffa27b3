/*
 * Null-tolerant wrappers around two encryption helpers. Each method returns null for a null or
 * empty input without calling the helper, and otherwise hands the string straight to it. The
 * IDataProtectionHelper overloads always pass DataProtectionScope.LocalMachine, so values they
 * protect are tied to the machine rather than to the calling user.
 */
using System.Security.Cryptography;

using ValteMex.Orion.Common.Helpers;
using ValteMex.Orion.Security;

namespace ValteMex.Administration.DataProviders.EvaluationLead
{
    internal static class EvaluationLeadInfoCryptoExtensions
    {
        public static string GetEncrypted(this IDataProtectionHelper dataProtectionHelper, string stringToEncrypt)
        {
            // An empty input also yields null, so encrypting "" and then decrypting the result
            // gives null, not an empty string.
            return string.IsNullOrEmpty(stringToEncrypt)
                ? null
                : dataProtectionHelper.Encrypt(stringToEncrypt, DataProtectionScope.LocalMachine);
        }

        public static string GetDecrypted(this IDataProtectionHelper dataProtectionHelper, string stringToDecrypt)
        {
            return string.IsNullOrEmpty(stringToDecrypt)
                ? null
                : dataProtectionHelper.Decrypt(stringToDecrypt, DataProtectionScope.LocalMachine);
        }

        public static string GetEncrypted(this ICryptoHelper cryptoHelper, string stringToEncrypt)
        {
            return string.IsNullOrEmpty(stringToEncrypt)
                ? null
                : cryptoHelper.Encrypt(stringToEncrypt);
        }

        public static string GetDecrypted(this ICryptoHelper cryptoHelper, string stringToDecrypt)
        {
            return string.IsNullOrEmpty(stringToDecrypt)
                ? null
                : cryptoHelper.Decrypt(stringToDecrypt);
        }
    }
}
