using System;
using System.Security.Cryptography;
using System.Xml;
using ValteMex.JobEngine;
using ValteMex.JobEngine.Security;
using Xunit;

namespace JobEngine.Tests
{
    /// <summary>
    /// A credential sent to the engine, encrypted with the engine's public key: the session key is wrapped with OAEP,
    /// and the engine opens it, as it still opens one whose key was wrapped with PKCS#1 v1.5 (jobs stored before).
    /// </summary>
    public class CredentialEncryptionTests
    {
        [Fact]
        public void SessionKeyIsWrappedWithOaepAndTheEngineOpensTheCredential()
        {
            using (var rsa = new RSACryptoServiceProvider(2048))
            {
                var data = new Credential(new UserNamePasswordCredential("admin", "secret"), rsa).Data;

                Assert.Equal("http://www.w3.org/2001/04/xmlenc#rsa-oaep-mgf1p", KeyMethod(data).GetAttribute("Algorithm"));
                Assert.Contains("admin", XmlEncryptionHelper.RSADecrypt(data, "rsaKey", rsa).OuterXml);
            }
        }

        [Fact]
        public void CredentialWhoseKeyWasWrappedWithPkcs1StillOpens()
        {
            using (var rsa = new RSACryptoServiceProvider(2048))
            {
                var data = new Credential(new UserNamePasswordCredential("admin", "secret"), rsa).Data;
                var cipherValue = (XmlElement)KeyMethod(data).ParentNode.SelectSingleNode("*[local-name()='CipherData']/*[local-name()='CipherValue']");
                var sessionKey = rsa.Decrypt(Convert.FromBase64String(cipherValue.InnerText), KeyMethod(data).GetAttribute("Algorithm").EndsWith("oaep-mgf1p"));
                cipherValue.InnerText = Convert.ToBase64String(rsa.Encrypt(sessionKey, false));
                KeyMethod(data).SetAttribute("Algorithm", "http://www.w3.org/2001/04/xmlenc#rsa-1_5");

                Assert.Contains("admin", XmlEncryptionHelper.RSADecrypt(data, "rsaKey", rsa).OuterXml);
            }
        }

        private static XmlElement KeyMethod(XmlElement data)
        {
            return (XmlElement)data.SelectSingleNode("//*[local-name()='EncryptedKey']/*[local-name()='EncryptionMethod']");
        }
    }
}
