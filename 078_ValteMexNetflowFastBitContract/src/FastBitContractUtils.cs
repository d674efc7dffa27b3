/*
 * Helpers that hash a password into the form the service expects and fetch the machine
 * certificate.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace ValteMex.Netflow.FastBit.Contract
{
	public static class FastBitContractUtils
	{
		/// <summary>
		/// SHA-1 gives 20 bytes, so the result is always 28 Base64 characters.
		/// </summary>
		public static string GetFastBitPassword(string password)
		{
			// FastBit password has to be: Base64(SHA1(ASCII(password)))
			return Convert.ToBase64String(
				HashAlgorithm.Create("SHA1").ComputeHash(Encoding.ASCII.GetBytes(password))
				);
		}

		public static X509Certificate2 GetCertificate()
		{
			var store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
			store.Open(OpenFlags.OpenExistingOnly);

			// Single throws unless exactly one certificate in the local machine's personal store
			// matches this subject.
			var certificate = store.Certificates.Find(
				X509FindType.FindBySubjectDistinguishedName, "CN=ValteMex-Orion", false)
				.Cast<X509Certificate2>()
				.Single();

			store.Close();

			return certificate;
		}
	}
}
