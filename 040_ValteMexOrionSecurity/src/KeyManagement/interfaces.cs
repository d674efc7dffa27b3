/*
 * Internal key-management contracts: a cache exposing a SingleKeyCache, a handler that protects
 * and unprotects byte arrays, and a storage directory provider.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace ValteMex.Orion.Security.KeyManagement
{
    internal interface ICacheProvider
    {
        SingleKeyCache Value { get; }
    }

    internal interface IProtectedDataHandler
    {
        byte[] Unprotect(byte[] encryptedData);

        byte[] Protect(byte[] userData);
    }

    internal interface IStoragePathProvider
    {
        string Directory { get; }
    }
}
