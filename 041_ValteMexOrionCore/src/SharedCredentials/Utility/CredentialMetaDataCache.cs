/*
 * Builds the reflection metadata for each credential type once and returns that same instance on
 * later requests, locking the dictionary so concurrent callers never add a type twice.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.SharedCredentials.Utility
{
    class CredentialMetaDataCache
    {
        private Dictionary<Type, CredentialMetaData> _cache = new Dictionary<Type,CredentialMetaData>();

        public CredentialMetaData GetCredentialMetaData<TCredential>()
            where TCredential : Credential, new()
        {
            return GetCredentialMetaData(typeof (TCredential));
        }

        public CredentialMetaData GetCredentialMetaData(Type credentialType)
        {
            CredentialMetaData cachedItem;
            // Construction runs inside the lock, so if it throws nothing is cached and the next
            // call tries again.
            lock (_cache)
            {
                if (!_cache.TryGetValue(credentialType, out cachedItem))
                {
                    cachedItem = new CredentialMetaData(credentialType);
                    _cache.Add(credentialType, cachedItem);
                }
            }
            return cachedItem;
        }
    }
}
