/*
 * Supplies and checks X.509 tokens. The constructors pick a default key algorithm from the OS
 * version, then let configuration elements replace the key and session key algorithms.
 * LoadTokenFromXml parses a token element. LoadTokenFromKeyInfo resolves KeyInfo clauses to
 * certificates through the shared certificate caches, searching the My store before the
 * AddressBook store. VerifyToken runs the token's own validity and trust checks and then the
 * overridable AuthenticateToken hook.
 */
using System;
using System.Configuration;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;

using Microsoft.Web.Services3;
using Microsoft.Web.Services3.Configuration;
using Microsoft.Web.Services3.Security.X509;
using Microsoft.Web.Services3.Security.Cryptography;
using KeyInfo    = System.Security.Cryptography.Xml.KeyInfo;
using KeyInfoX509Data = System.Security.Cryptography.Xml.KeyInfoX509Data;
using KeyInfoName = System.Security.Cryptography.Xml.KeyInfoName;

namespace Microsoft.Web.Services3.Security.Tokens
{
	/// <summary>
	/// Security token manager for X.509 security tokens.
	/// </summary>
	public class X509SecurityTokenManager : SecurityTokenManager
	{
		public X509SecurityTokenManager()
		{
			// The config constructor chains to this one, so these defaults are set first and
			// configured values then overwrite them.
			SetPlatformDependentDefault ();
		}

		// the goal of this method is to be able to do "one definition" for a value
		// that valid on multiple platform. This helps versioning.
		private void SetPlatformDependentDefault ()
		{
			// Only version 5.0 gets RSA15; for example 5.1 or 6.0 fall to RSAOAEP.
			if ((Environment.OSVersion.Version.Major == 5) && (Environment.OSVersion.Version.Minor == 0)) {
				// RSA15 under Win2k doesn't support sha1 master key transport
				DefaultKeyAlgorithm = "RSA15";
			}
			else {
				DefaultKeyAlgorithm = "RSAOAEP";
			}
		}

		public X509SecurityTokenManager(XmlNodeList configData) : this()
		{
			if (configData != null) {
				// Non-element nodes are skipped and unknown element names fall through the switch;
				// a repeated element overwrites the earlier value.
				foreach (XmlNode node in configData) {
					XmlElement element = node as XmlElement;
					if (element == null)
						continue;

					switch (element.LocalName) {
						case "keyAlgorithm":
							string alg = element.GetAttribute ("name");
							// GetAttribute yields an empty string for a missing attribute, so an
							// absent or empty name is rejected here.
							if ((alg == null) || (alg.Length == 0))
								throw new ConfigurationErrorsException(SR.GetString("WSE022", element.LocalName, "name"), element);
							DefaultKeyAlgorithm = alg;
							break;
						case "sessionKeyAlgorithm":
							alg = element.GetAttribute("name");
							if ((alg == null) || (alg.Length == 0))
								throw new ConfigurationErrorsException(SR.GetString("WSE022", element.LocalName, "name"), element);
							DefaultSessionKeyAlgorithm = alg;
							break;
					}
				}
			}
		}

		private string _defaultSessionKeyAlgorithm = "AES256";

		public virtual string DefaultSessionKeyAlgorithm
		{
			get { return _defaultSessionKeyAlgorithm; }
			set {
				// Validation runs before assignment, so a rejected name leaves the previous
				// algorithm in place.
				KeyAlgorithm.VerifyValidAlgorithm(value);
				_defaultSessionKeyAlgorithm = value;
			}
		}

		/// <summary>
		/// Returns the known value of the TokenType attribute for security tokens provided
		/// by this security token manager.
		/// </summary>
		public override string TokenType
		{
			get { return "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509v3"; }
		}

		/// <summary>
		/// Validates the given X.509 security token.
		/// </summary>
		/// <param name="token"></param>
		protected virtual void AuthenticateToken(X509SecurityToken token)
		{
		}

		private X509SecurityToken GetKeyInfoName(KeyInfoName keyInfoName)
		{
			string subject = keyInfoName.Value;
			X509Certificate2Collection certs = null;

			// Needs exactly one match: zero or several in My moves the search to AddressBook, and
			// anything but one there returns null. Example: My has 2 matches and AddressBook has
			// 1, so the AddressBook certificate is used.
			certs = X509CertificateCache.My.GetCertificateByExactSubjectName(subject);

			if (certs == null || certs.Count != 1)
				certs = X509CertificateCache.OtherPeople.GetCertificateByExactSubjectName(subject);

			if (certs != null && certs.Count == 1) {
				return new X509SecurityToken(certs[0]);
			}

			return null;
		}

		private X509SecurityToken GetSecurityTokenReference(SecurityTokenReference str)
		{
			if (str != null) {
				if (str.KeyIdentifier != null) {
					// A missing ValueType is accepted as a key identifier; any other unlisted type
					// resolves to null.
					if(str.KeyIdentifier.ValueType == null || 
						str.KeyIdentifier.ValueType.Equals("http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509SubjectKeyIdentifier") || 
						str.KeyIdentifier.ValueType.Equals("http://docs.oasis-open.org/wss/oasis-wss-soap-message-security-1.1#ThumbprintSHA1") ||
						str.KeyIdentifier.ValueType.Equals("http://docs.oasis-open.org/wss/2004/xx/oasis-2004xx-wss-x509-token-profile-1.1#X509ThumbprintSHA1"))
					{
						// get the key identifier raw data
						byte[] keyIdentifier = str.KeyIdentifier.Value;
	
						// lookup certificate 
						// - personal first
						X509Certificate2 theCert = null;

						// The cache returns a certificate only when the store holds exactly one
						// match, so AddressBook is tried only on a miss in My.
						theCert = X509CertificateCache.My.GetCertificateByKeyId(keyIdentifier);
						if (theCert == null) {
							theCert = X509CertificateCache.OtherPeople.GetCertificateByKeyId(keyIdentifier);
						}

						// return token if we found the cert
						if (theCert != null) {
							return new X509SecurityToken(theCert);
						}
					}
				}
				else if (str.AnyElements.Count == 1) {
					string theIssuer = null, theSerial = null;

					XmlElement xel = str.AnyElements[0];
					XmlNamespaceManager xnm = new XmlNamespaceManager(xel.OwnerDocument.NameTable);

					// This process assumes a XmlSignature defined namespace prefix of "ds"
					xnm.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");

					XmlNodeList issuerNodes, serialNodes;
					issuerNodes = xel.SelectNodes("/X509Data/X509IssuerSerial/X509IssuerName", xnm);
					// Issuer and serial are used only when each path selects exactly one element.
					if (issuerNodes.Count == 1 && issuerNodes[0] is XmlElement) {
						theIssuer = ((XmlElement)issuerNodes[0]).Value;

						serialNodes = xel.SelectNodes("/X509Data/X509IssuerSerial/X509SerialNumber", xnm);
						if (serialNodes.Count == 1 && serialNodes[0] is XmlElement) {
							theSerial = ((XmlElement)serialNodes[0]).Value;

							// The cache compares against the certificate's hex serial string, so
							// the decimal serial from the XML is converted first.
							theSerial = Microsoft.Web.Services3.Security.X509.X509Util.DecimalSignedIntegerToHexUnsignedInteger(theSerial);

							X509Certificate2 theCert = X509CertificateCache.My.GetCertificateByIssuerSerial(theIssuer, theSerial);
							if (theCert == null) {
								theCert = X509CertificateCache.OtherPeople.GetCertificateByIssuerSerial(theIssuer, theSerial);
							}

							if (theCert != null) {
								return new X509SecurityToken(theCert);
							}
						}
					}
				}
			}

			return null;
		}

		public override SecurityToken LoadTokenFromKeyInfo(KeyInfo keyInfo)
		{
			if (keyInfo == null)
				throw new ArgumentNullException("keyInfo");

			X509SecurityToken result = null;
			// Clauses are tried in order and the first one that resolves wins; other clause types
			// are skipped, and null is returned if none resolves.
			foreach (System.Security.Cryptography.Xml.KeyInfoClause clause in keyInfo)
			{
				if (clause is SecurityTokenReference)
				{
					result = this.GetSecurityTokenReference(clause as SecurityTokenReference);
				}
				else if (clause is KeyInfoName)
				{
					result = this.GetKeyInfoName(clause as KeyInfoName);
				}

				if (result != null)
					break;
			}
			return result;
		}

		public override SecurityToken LoadTokenFromXml(XmlElement element)
		{
			// The token constructor throws a SecurityFault when no certificate can be read from
			// the element.
			return new X509SecurityToken(element);
		}

		/// <summary>
		/// Verifies the supplied X.509 security token and then authenticates it.
		/// </summary>
		public override void VerifyToken(SecurityToken token)
		{
			if (token == null)
				throw new ArgumentNullException("token");
			X509SecurityToken x509Token = token as X509SecurityToken;
			if (x509Token == null)
				throw new ArgumentException(SR.GetString("WSE2447", typeof(X509SecurityToken).FullName), "token");

			// AuthenticateToken runs only if Verify does not throw, so the hook sees only current
			// tokens that passed any configured trust checks.
			x509Token.Verify();
			this.AuthenticateToken(x509Token);
		}
	}
}
