/*
 * Encrypts strings as XML Encryption documents. The text goes into an encryptedText element, which
 * is encrypted with a fresh AES-256-CBC key. That key is then wrapped with the RSA public key of
 * the certificate that CryptoHelper finds by distinguished name. Decryption is handed to
 * CryptoHelper.DecryptXml.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace ValteMex.Orion.Security
{
    public class CertificateCryptoHandler : ICertificateCryptoHandler
    {
        private readonly string certificateDistinguishedName;

        /// <summary>
        /// The default name gives the distinguished name "CN=ValteMex-Orion".
        /// </summary>
        public CertificateCryptoHandler()
            : this("ValteMex-Orion")
        {
        }

        internal CertificateCryptoHandler(string certificateName)
        {
            certificateDistinguishedName = @"CN=" + certificateName;
            // Maps the AES-256-CBC XML Encryption URI to AesCryptoServiceProvider in the
            // process-wide CryptoConfig; this runs for every instance created.
            CryptoConfig.AddAlgorithm(typeof(AesCryptoServiceProvider), "http://www.w3.org/2001/04/xmlenc#aes256-cbc");
        }

        public string EncryptRsa(string plainText)
        {
            if (plainText == null)
                throw new ArgumentNullException(nameof(plainText));

            return EncryptXml(plainText);
        }

        public string EncryptRsa(SecureString secret)
        {
            return EncryptXml(CryptoHelper.CreateString(secret));
        }

        public string DecryptRsa(string encryptedText)
        {
            if (encryptedText == null)
                throw new ArgumentNullException(nameof(encryptedText));

            return CryptoHelper.DecryptXml(encryptedText);
        }

        private string EncryptXml(string plainText)
        {
            X509Certificate2 cert = CryptoHelper.GetCertificate(certificateDistinguishedName);

            var xmlDocument = new XmlDocument();
            var plainTextNode = xmlDocument.CreateElement("encryptedText");
            plainTextNode.InnerText = plainText;
            xmlDocument.AppendChild(plainTextNode);

            var encryptedXml = new EncryptedXml();

            var encryptedData = new EncryptedData();
            encryptedData.Type = EncryptedXml.XmlEncElementUrl;
            encryptedData.EncryptionMethod = new EncryptionMethod(EncryptedXml.XmlEncAES256Url);

            var encryptedKey = new EncryptedKey();
            
            // Possible values: EncryptedXml.XmlEncRSA15Url and  EncryptedXml.XmlEncRSAOAEPUrl
            encryptedKey.EncryptionMethod = new EncryptionMethod(EncryptedXml.XmlEncRSA15Url);
            // Embedding the certificate lets the decrypting side identify which private key
            // unwraps the AES key.
            encryptedKey.KeyInfo.AddClause(new KeyInfoX509Data(cert));
            
            using (var symmetricAlgorithm = new AesCryptoServiceProvider())
            {
                symmetricAlgorithm.Mode = CipherMode.CBC;
                // KeySize is set before Key is first read, so the key wrapped below is 256 bits.
                symmetricAlgorithm.KeySize = 256;

                RSA certRsa = cert.PublicKey.Key as RSA;

                if (certRsa == null)
                    throw new CryptographicException("Not supported algorithm, only RSA can be used");

                // create cipher key
                encryptedKey.CipherData.CipherValue = EncryptedXml.EncryptKey(symmetricAlgorithm.Key, certRsa, false);

                // add an encrypted key to the EncryptedData element
                var kek = new KeyInfoEncryptedKey(encryptedKey);
                encryptedData.KeyInfo.AddClause(kek);

                // add encrypted data to the EncryptedData element
                encryptedData.CipherData.CipherValue = encryptedXml.EncryptData(plainTextNode, symmetricAlgorithm, false);
            }

            // The plaintext element itself is replaced, so the root of the returned document is
            // the EncryptedData element.
            EncryptedXml.ReplaceElement(plainTextNode, encryptedData, false);

            return xmlDocument.OuterXml;
        }
    }
}
