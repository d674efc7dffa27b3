using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;

namespace ValteMex.Net.SNMP
{
	internal static class KeyExtensionHelper
	{
		internal static readonly SNMPv3KeyExtensionAlgorithm DefaultAlgorithm = SNMPv3KeyExtensionAlgorithm.KeyChaining;
		internal static readonly int RetryTimeout;
		/// <summary>
		/// Cached per engine ID; every access locks on the Dictionary itself, so concurrent callers
		/// are serialized.
		/// </summary>
		private static readonly Dictionary<string, SNMPv3KeyExtensionAlgorithm> CacheExtensionAlgorithm = new Dictionary<string, SNMPv3KeyExtensionAlgorithm>();

		static KeyExtensionHelper()
		{
			try
			{
				TimeSpan timeout;
				var config = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
				// A missing setting makes the indexer return null and the Value access throw,
				// which the catch turns into the default of twice RequestDefaults.Timeout.
				if (TimeSpan.TryParse(config.AppSettings.Settings["RetryRequestTimeout"].Value, out timeout) && ((int) timeout.TotalMilliseconds) > 0)
				{
					// Positive values below RequestDefaults.Timeout are raised to it, so a retry
					// never waits less than a normal request.
					RetryTimeout = (((int) timeout.TotalMilliseconds) < RequestDefaults.Timeout) ? RequestDefaults.Timeout : (int) timeout.TotalMilliseconds;
				}
				else
				{
					RetryTimeout = RequestDefaults.Timeout * 2;
				}
			}
			catch { RetryTimeout = RequestDefaults.Timeout * 2; }
		}

		internal static string ExtendKey(string encKey, string engineID, SNMPv3KeyExtensionAlgorithm algorithm, SNMPAuth authType)
		{
			switch (algorithm)
			{
				case SNMPv3KeyExtensionAlgorithm.None:
					return encKey;
				case SNMPv3KeyExtensionAlgorithm.KeyChaining:
					// Key chaining appends a second localized key, derived from the key itself, to
					// the original.
					return encKey + SNMPUtility.PasswordToLocalizedKey(encKey, authType, engineID, true);
				case SNMPv3KeyExtensionAlgorithm.RFCBased:
					return encKey + ExtendLocalizedKeyRFC(encKey, authType, 1);
				default:
					return encKey;
			}
		}

		internal static SNMPv3KeyExtensionAlgorithm GetExtensionAlgorithm(string engineID, SNMPPriv privType)
		{
			// Only AES192 and AES256 need a longer key than the hash yields; other privacy types
			// are never extended.
			if (privType == SNMPPriv.AES192 || privType == SNMPPriv.AES256)
			{
				lock (CacheExtensionAlgorithm)
					return CacheExtensionAlgorithm.ContainsKey(engineID) ? CacheExtensionAlgorithm[engineID] : DefaultAlgorithm;
			}
			return SNMPv3KeyExtensionAlgorithm.None;
		}

		internal static void SaveAlgorithmToCache(string engineID, SNMPv3KeyExtensionAlgorithm algorithm, SNMPPriv privType)
		{
			if (privType == SNMPPriv.AES192 || privType == SNMPPriv.AES256)
			{
				// None is never cached, so a cached entry always names a real extension method.
				if (algorithm != SNMPv3KeyExtensionAlgorithm.None)
				{
					lock (CacheExtensionAlgorithm)
						CacheExtensionAlgorithm[engineID] = algorithm;
				}
			}
		}

		// After a failure with the default algorithm the other one is cached for a retry; a failure of the retry clears the cache entry.
		internal static bool ShouldTryDifferentAlgorithm(uint error, string engineID, SNMPv3KeyExtensionAlgorithm algorithm, SNMPPriv privType)
		{
			// Only this error code starts the fallback; any other error leaves the cache alone.
			if (error == 31219u)
			{
				if (privType == SNMPPriv.AES192 || privType == SNMPPriv.AES256)
				{
					// Only an attempt made with the default can be retried, which allows at most
					// one fallback per engine.
					if (algorithm == DefaultAlgorithm)
					{
						lock (CacheExtensionAlgorithm)
						switch (DefaultAlgorithm)
						{
							case SNMPv3KeyExtensionAlgorithm.KeyChaining:
								CacheExtensionAlgorithm[engineID] = SNMPv3KeyExtensionAlgorithm.RFCBased;
								break;
							case SNMPv3KeyExtensionAlgorithm.RFCBased:
								CacheExtensionAlgorithm[engineID] = SNMPv3KeyExtensionAlgorithm.KeyChaining;
								break;
							default:
								CacheExtensionAlgorithm[engineID] = SNMPv3KeyExtensionAlgorithm.RFCBased;
								break;
						}
						return true;
					}
					else // Second attempt with different algorithm failed too.
					{
						// Removing the entry sends the next request back to the default algorithm.
						lock (CacheExtensionAlgorithm)
							CacheExtensionAlgorithm.Remove(engineID);
					}
				}
			}
			return false;
		}

		internal static void ClearCache()
		{
			lock (CacheExtensionAlgorithm)
				CacheExtensionAlgorithm.Clear();
		}

		/// <summary>
		/// This function extends the key recursively in the RFC-specific way. For the depth being less or equal to
		/// the number of required iterations, this method continues until the key is extended with either the maximum
		/// hash size or the provided key length.
		/// </summary>
		/// <param name="encKey">Private key that is being extended for encryption.</param>
		/// <param name="authType">Authentication type/hash method applied.</param>
		/// <param name="depth">Current iteration.</param>
		/// <returns>Extended localized key</returns>
		private static string ExtendLocalizedKeyRFC(string encKey, SNMPAuth authType, int depth)
		{
			int iterations = GetIterationsForHashMethod(authType);

			// The result is the hash chain H(k), H(H(k)) and so on, repeated until depth exceeds
			// the iteration count; with MD5 that gives two 16-byte blocks.
			if (depth <= iterations)
			{
				ByteBuffer keyBuffer = SNMPUtility.HexStringToByteBuffer(encKey);
				ByteBuffer hashResult;
				SNMPEncryption.Hash(out hashResult, keyBuffer, authType);

				string currentKey = SNMPUtility.ByteBufferToHexString(hashResult);
				var nextKeyLevel = ExtendLocalizedKeyRFC(currentKey, authType, depth + 1);

				return currentKey + nextKeyLevel;
			}

			return string.Empty;
		}

		/// <summary>
		/// This function returns the number of iterations required for extending the key.
		/// </summary>
		/// <param name="authType">Authentication type and hash algorithm to use.</param>
		/// <returns>Number of iterations required for key extension.</returns>
		private static int GetIterationsForHashMethod(SNMPAuth authType)
		{
			switch (authType)
			{
				case SNMPAuth.MD5:
					return 2;
				case SNMPAuth.SHA1:
					return 2;
				case SNMPAuth.SHA256:
					return 1;
				case SNMPAuth.SHA512:
					return 1;
				default:
					return 2;
			}
		}
	}
}
