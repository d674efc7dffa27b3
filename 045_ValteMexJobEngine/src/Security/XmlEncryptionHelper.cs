/*
 * Encrypts and decrypts XML elements in place within their owning document, using the standard XML
 * Encryption classes. RSAEncrypt seals an element with a fresh AES-256 key and wraps that key with
 * RSA-OAEP under a key name. RSADecrypt must then be given the same key name and the matching RSA
 * key. The TripleDES pair instead relies on a key the caller supplies and writes no key info.
 * Every method changes the document it is given and returns an element from that document rather
 * than a copy.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace ValteMex.JobEngine.Security
{
	public static class XmlEncryptionHelper
	{
		private const string Type = "http://www.w3.org/2001/04/xmlenc#Element";
		private const string AesUri = "http://www.w3.org/2001/04/xmlenc#aes256-cbc";
		private const string TripleDESUri = "http://www.w3.org/2001/04/xmlenc#tripledes-cbc";
		private const string KeyEncAlgorithm = "http://www.w3.org/2001/04/xmlenc#rsa-oaep-mgf1p";

	    /// <summary>
	    /// Registers AesCryptoServiceProvider under the AES-256-CBC URI, so that algorithm lookups
	    /// by that URI, such as those EncryptedXml performs when decrypting, resolve to this class.
	    /// </summary>
	    static XmlEncryptionHelper()
	    {
	        CryptoConfig.AddAlgorithm(typeof(AesCryptoServiceProvider), AesUri);
	    }

	    public static XmlElement RSAEncrypt(XmlElement elementToProtect, string encryptedElementName, RSA rsa, string keyName)
		{
			// A new random AES key is created on every call and leaves the method only in its
			// RSA-wrapped form inside the output.
			using (SymmetricAlgorithm symmetricAlgorithm = new AesCryptoServiceProvider
				                                               {
					                                               KeySize = 256,
					                                               Mode = CipherMode.CBC,
					                                               BlockSize = 128,
					                                               Padding = PaddingMode.PKCS7
				                                               })
			{
				var encryptedXml = new EncryptedXml();
				// Passing false encrypts the whole element, tags included, so the replacement
				// below swaps out the element itself.
				byte[] encryptedElement = encryptedXml.EncryptData(elementToProtect, symmetricAlgorithm, false);

				var encryptedData = new EncryptedData {
					Type = Type,
					Id = encryptedElementName,
					EncryptionMethod = new EncryptionMethod(AesUri),
				};

				var encryptedKey = new EncryptedKey();
				// True selects OAEP padding, which matches the KeyEncAlgorithm URI written into
				// the EncryptedKey.
				byte[] encryptedSymKey = EncryptedXml.EncryptKey(symmetricAlgorithm.Key, rsa, true);
				encryptedKey.CipherData = new CipherData(encryptedSymKey);
				encryptedKey.EncryptionMethod = new EncryptionMethod(KeyEncAlgorithm);
				var dataRef = new DataReference();
				// The reference points at the EncryptedData Id, so encryptedElementName must be
				// unique within the document for the key to be tied to this data.
				dataRef.Uri = "#" + encryptedElementName;
				encryptedKey.AddReference(dataRef);

				encryptedData.KeyInfo = new KeyInfo();
				var keyName1 = new KeyInfoName();
				keyName1.Value = keyName;

				// The key name is placed on the EncryptedKey; RSADecrypt maps this same name to
				// the RSA key, so the two names must match.
				encryptedKey.KeyInfo.AddClause(keyName1);
				encryptedData.KeyInfo.AddClause(new KeyInfoEncryptedKey(encryptedKey));

				encryptedData.CipherData.CipherValue = encryptedElement;

				EncryptedXml.ReplaceElement(elementToProtect, encryptedData, false);

				// The result is looked up by tag name: it is the first EncryptedData element in
				// the whole document, in document order.
				var elements = elementToProtect.OwnerDocument.GetElementsByTagName("EncryptedData");
				return (XmlElement)elements[0];
			}
		}

		public static XmlElement RSADecrypt(XmlElement protectedElement, string keyName, RSA rsa)
		{
			var decryptedXML = new EncryptedXml(protectedElement.OwnerDocument);
			// DecryptDocument decrypts every EncryptedData in the document, not just
			// protectedElement, and resolves keys through this name mapping.
			decryptedXML.AddKeyNameMapping(keyName, rsa);
			decryptedXML.DecryptDocument();
			// Returns the document root, not the decrypted element.
			return protectedElement.OwnerDocument.DocumentElement;
		}

		public static XmlElement TripleDESEncrypt(XmlElement elementToProtect, TripleDES symmetricAlgorithm)
		{
			var encryptedXml = new EncryptedXml();
			// As in RSAEncrypt, the whole element is encrypted and replaced, but no Id or KeyInfo
			// is written, so decryption needs the same TripleDES key supplied directly.
			byte[] encryptedElement = encryptedXml.EncryptData(elementToProtect, symmetricAlgorithm, false);

			var encryptedData = new EncryptedData();
			encryptedData.Type = Type;
			
			encryptedData.EncryptionMethod = new EncryptionMethod(TripleDESUri);
			encryptedData.CipherData.CipherValue = encryptedElement;
			EncryptedXml.ReplaceElement(elementToProtect, encryptedData, false);

			return elementToProtect.OwnerDocument.DocumentElement;
		}

		public static XmlElement TripleDESDecrypt(XmlElement protectedElement, TripleDES symmetricAlgorithm)
		{
			var data = new EncryptedData();
			// The element passed in must itself be an EncryptedData element, because it is loaded
			// as one directly.
			data.LoadXml(protectedElement);
			var encryptedXml = new EncryptedXml();
			var decryptedData = encryptedXml.DecryptData(data, symmetricAlgorithm);
			// ReplaceData swaps the EncryptedData element for the decrypted nodes, so
			// protectedElement is no longer in the document afterwards.
			encryptedXml.ReplaceData(protectedElement, decryptedData);
			return protectedElement.OwnerDocument.DocumentElement;
		}
	}

}
