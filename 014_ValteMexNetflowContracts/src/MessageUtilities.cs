/*
 * Helpers for WCF clients. One derives a per-host password string, and the other shuts down a
 * communication object by closing it when it can and aborting it otherwise.
 */
using System;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;

namespace ValteMex.Netflow.Common
{
    public class MessageUtilities
    {
        public static string GetPassword(string host)
        {
            var sha1 = HashAlgorithm.Create("SHA1");
            // SHA-1 yields 20 bytes, so any host gives a 28-character Base64 string. A null host
            // throws from Encoding.GetBytes.
            return Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(host)));
        }
        
        public static void ShutdownCommunicationObject(ICommunicationObject communicationObject)
        {
            if (communicationObject == null) return;

            // Close is not tried in these states, because on a faulted object it would throw;
            // Abort releases the object at once instead.
            if (communicationObject.State == CommunicationState.Closing ||
                communicationObject.State == CommunicationState.Closed ||
                communicationObject.State == CommunicationState.Faulted)
            {
                communicationObject.Abort();
                return;
            }

            try
            {
                communicationObject.Close();
            }
            catch
            {
                // If a graceful Close fails, it falls back to Abort, so the exception does not
                // reach the caller.
                communicationObject.Abort();
            }
        }
    }
}
