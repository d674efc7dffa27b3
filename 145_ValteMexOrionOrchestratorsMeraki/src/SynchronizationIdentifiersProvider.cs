using System;
using System.Security.Cryptography;
using System.Text;

namespace ValteMex.Orion.Orchestrators.Meraki.Api
{
    /// <summary>
    /// Turns the API address, key and organization into a SHA-256 Base64 string, the name under
    /// which processes share one cross-process rate limiter and cache.
    /// </summary>
    public class SynchronizationIdentifiersProvider : ISynchronizationIdentifiersProvider
    {
        public string GetSynchronizationIdentifier(string apiBaseAddress, string apiKey, string orgId)
        {
            return GetSynchronizationIdentifier(apiBaseAddress, apiKey + "|" + orgId);
        }

        public string GetSynchronizationIdentifier(string apiBaseAddress, string apiKey)
        {
            if (string.IsNullOrEmpty(apiBaseAddress))
            {
                throw new ArgumentException("Parameter must be nonempty", nameof(apiBaseAddress));
            }

            using (var sha256 = SHA256.Create())
            {
                return Convert.ToBase64String(sha256.ComputeHash(Encoding.UTF8.GetBytes(apiBaseAddress + "|" + apiKey)));
            }
        }
    }
}
