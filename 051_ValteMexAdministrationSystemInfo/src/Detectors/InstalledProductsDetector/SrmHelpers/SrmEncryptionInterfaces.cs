using System;
using System.Security.Cryptography;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector.SrmHelpers
{
	/// <summary>
	/// Provide an interface for decryption functions that run both on win and posix, used in core.
	/// </summary>
	public interface ISrmEncryptionHelper
	{
		/// <summary>
		/// Decrypts a Base64 DPAPI ciphertext, using the key string as the extra entropy input.
		/// </summary>
		string DecryptDpApi(string base64Ciphertext, string key);

		/// <summary>
		/// Creates an arbitrary key of a given length
		/// </summary>
		/// <param name="mean">Mean value of the key</param>
		/// <param name="security">Security level of the generator</param>
		string KeyGenerator(double mean, int security);
	}

	/// <summary>
	/// Helper interface for encryption.
	/// </summary>
	interface IRand
	{
		/// <summary>
		/// Gets a random double-precision floating point number.
		/// </summary>
		/// <returns>Double precision floating point random value.</returns>
		double GetRandom();

		/// <summary>
		/// Rest the random number seed to the specified value.
		/// </summary>
		/// <param name="seed">value to set the seed to.</param>
		void ResetSeed(int seed);
	}
}
