/*
 * Builds a CredentialMetaData at most once for each credential type within a cache instance and
 * returns the stored object on later calls. Lookup and construction both run inside one lock, so
 * concurrent callers asking for the same type share one object.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.SharedCredentials.Utility
{
	internal class CredentialMetaDataCache
	{
		#region Management Methods

		public CredentialMetaData GetCredentialMetaData<TCredential>() 
			where TCredential : Credential, new()
		{
			return GetCredentialMetaData(typeof(TCredential));
		}

		public CredentialMetaData GetCredentialMetaData(Type credentialType)
		{
			CredentialMetaData result;
			lock (_cache)
			{
				if (!_cache.TryGetValue(credentialType, out result))
				{
					// If construction throws, nothing is added to the cache and the next call
					// tries again.
					result = new CredentialMetaData(credentialType);
					_cache.Add(credentialType, result);
				}
			}

			return result;
		}
		#endregion

		#region Fields

		private Dictionary<Type, CredentialMetaData> _cache = new Dictionary<Type, CredentialMetaData>();

		#endregion
	}
}
