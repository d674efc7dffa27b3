/*
 * Derives identifiers for caches and rate limiters by hashing text plus a constant salt with
 * SHA-256 and Base64-encoding the digest. One overload keys a whole API endpoint; the other keys
 * one exact call by its full URI and JSON body.
 */
using Newtonsoft.Json;
using ValteMex.Logging;
using ValteMex.Orion.Orchestrators.VeloCloud.Api.Models;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api
{
    public class SynchronizationIdentifiersProvider : ISynchronizationIdentifiersProvider
    {
        private const string salt = "SYNCHRONIZATION_SALT_PLACEHOLDER";

        public string GetSynchronizationIdentifier(string apiEndpoint)
        {
            if (string.IsNullOrEmpty(apiEndpoint))
            {
                throw new ArgumentException($"Parameter must be nonempty", nameof(apiEndpoint));
            }

            return ConvertToBase64String(apiEndpoint);
        }

        public string GetSynchronizationIdentifier(Request request)
        {
            var identifier = new Dictionary<string, object>
            {
                { "Uri", request.Context.ApiEndpoint + request.Query }, {"Request Body", request.Parameters ?? new { } }
            };

            var json = JsonConvert.SerializeObject(identifier);
            return ConvertToBase64String(json);
        }

        /// <summary>
        /// The 32-byte SHA-256 digest always encodes to 44 Base64 characters, whatever the input
        /// length.
        /// </summary>
        private string ConvertToBase64String(string uniqueIdentity)
        {
            byte[] hash;
            using (var sha256 = SHA256.Create())
            {
                hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(uniqueIdentity + salt));
            }

            return Convert.ToBase64String(hash);
        }
    }
}
