using System;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Xml;

using Microsoft.Web.Services3;
using Microsoft.Web.Services3.Configuration;
using Microsoft.Web.Services3.Security.Configuration;
using Microsoft.Web.Services3.Security.Cryptography;
using Microsoft.Web.Services3.Security.X509;
using KeyInfo    = System.Security.Cryptography.Xml.KeyInfo;

namespace Microsoft.Web.Services3.Security.Tokens
{
	/// <summary>
	/// Represents an X.509 security token.
	/// </summary>
	public sealed class X509SecurityToken : BinarySecurityToken
	{
		//
		// Ctor
		//
		/// <summary>
		/// Create an X.509 security token.
		/// </summary>
		public X509SecurityToken(X509Certificate2 certificate)
			: base("http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509v3", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509v3")
		{
			if (certificate == null)
				throw new ArgumentNullException("certificate");

			_certificate = certificate;
		}

		public X509SecurityToken(XmlElement element)
			: base(element, "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509v3", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509v3")
		{
			// The base constructor is expected to load the certificate from the element. If it did
			// not, the token is rejected as invalid.
			if (_certificate == null)
				throw new SecurityFault("An invalid security token was provided", SecurityFault.InvalidSecurityTokenCode);
		}

		/// <summary>
		/// Once a caller has set UnattachedReference, the getter no longer builds an issuer-serial
		/// reference over it.
		/// </summary>
		private bool wasUnattachedReferenceSet = false;

		/// <summary>
		/// Provides the IIdentity for this security token.
		/// </summary>
		public override IIdentity Identity
		{
			get
			{
				if (this.Principal != null)
					return this.Principal.Identity;

				// Without a principal, the identity is the subject's distinguished name.
				return new GenericIdentity(this._certificate.SubjectName.Name);
			}
		}

		// for now, we just build the issuerserial
		public override System.Security.Cryptography.Xml.KeyInfo UnattachedReference
		{
			get
			{
#pragma warning disable 618
				// The reference is built lazily and assigned through the setter, so it is built at
				// most once per token.
				if (!this.wasUnattachedReferenceSet && WebServicesConfiguration.SecurityConfiguration.SkiMode == X509CertificateSkiMode.IssuerSerial)
#pragma warning restore 618
				{
					UnattachedReference = X509Util.CreateIssuerSerialReference(this._certificate);
				}
				return base.UnattachedReference;
			}
			set
			{
				base.UnattachedReference = value;
				wasUnattachedReferenceSet = true;
			}
		}

		public X509Certificate2 Certificate
		{
			get { return _certificate; }
			set
			{
				if (_certificate == null)
					throw new ArgumentNullException("Certificate");

				_certificate = value;
			}
		}

		public override bool Equals(SecurityToken token)
		{
			if (token == null || token.GetType() != GetType())
				return false;

			X509SecurityToken other = (X509SecurityToken)token;
			// Two tokens are equal when their certificates give the same key identifier bytes,
			// even if they are different certificate objects.
			return Utility.CompareArray(
				X509Util.GetKeyIdentifier(this.Certificate),
				X509Util.GetKeyIdentifier(other.Certificate));
		}

		public override int GetHashCode() { return Certificate.GetHashCode(); }

		public override bool IsCurrent
		{
			get
			{
				if (_certificate == null)
					throw new InvalidOperationException();

				// Uses local time. Both bounds are exclusive, so a check made exactly at NotBefore
				// or NotAfter reports not current.
				DateTime now = DateTime.Now;

				return (
					(now.CompareTo(_certificate.NotBefore) > 0) &&
					(now.CompareTo(_certificate.NotAfter) < 0)
				);
			}
		}

		/// <summary>
		/// Returns the KeyAlgorithm for this security token, using the key provided by the issuer.
		/// </summary>
		public override KeyAlgorithm Key
		{
			get
			{
				// The key is built once and cached. Later changes to the token manager's algorithm
				// settings do not reach this token.
				if (_key == null)
				{
					RSA key = null;

					X509SecurityTokenManager stm = SecurityTokenManager.GetSecurityTokenManagerByTokenType("http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509v3") as X509SecurityTokenManager;
					if (stm == null)
						throw new InvalidOperationException("Failed to access the X509SecurityTokenManager, check configuration");
					// The configured algorithm name must create an RSA KeyAlgorithm, or this
					// throws.
					key = KeyAlgorithm.Create(stm.DefaultKeyAlgorithm) as RSA;
					if (key == null)
						throw new InvalidOperationException("Failed to create RSA KeyAlgorithm named " + stm.DefaultKeyAlgorithm);
					try
					{
						// this will return the public key for public keys certs,
						// and the private key if it exists for full private keys certs.
						key.Key = X509Util.GetKey(this._certificate);
					}
					catch
					{
						// setting the public key, useful for a public key certificate still
						key.Key = _certificate.PublicKey.Key;
					}

					// transfer session key alg setting from security token manager
					key.DefaultSessionKeyAlgorithm = stm.DefaultSessionKeyAlgorithm;

					_key = key;
				}

				return _key;
			}
		}

		public override KeyIdentifier KeyIdentifier
		{
			get
			{
				if (_certificate == null)
					throw new InvalidOperationException();
#pragma warning disable 618
				return X509Util.GetKeyIdentifier(_certificate, WebServicesConfiguration.SecurityConfiguration.SkiMode);
#pragma warning restore 618
			}
		}

		public KeyAlgorithm PublicKey
		{
			get {
				if (_publicKey == null) {
					RSA key = null;

					// If the full key already exists it is reused, so PublicKey can then be the
					// same object as Key, including any private key.
					if (_key == null) {
						X509SecurityTokenManager stm = SecurityTokenManager.GetSecurityTokenManagerByTokenType("http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509v3") as X509SecurityTokenManager;
						if (stm == null)
							throw new InvalidOperationException("Failed to access the X509SecurityTokenManager, check configuration");
						key = KeyAlgorithm.Create(stm.DefaultKeyAlgorithm) as RSA;
						if (key == null)
							throw new InvalidOperationException("Failed to create RSA KeyAlgorithm named " + stm.DefaultKeyAlgorithm);

						key.Key = this._certificate.PublicKey.Key;
						// transfer session key alg setting from security token manager
						key.DefaultSessionKeyAlgorithm = stm.DefaultSessionKeyAlgorithm;
					}
					else {
						key = this._key;
					}

					_publicKey = key;
				}

				return _publicKey;
			}
		}

		public override byte[] RawData
		{
			get
			{
				if (_certificate != null)
					return _certificate.GetRawCertData();

				return null;
			}
			set
			{
				// An empty array is rejected the same way as null.
				if (value == null || value.Length == 0)
					throw new ArgumentNullException ("RawData");

				// Call a public constructor that creates an X509 certificate from DER-encoded data.
				this._certificate = new X509Certificate2(value);
			}
		}

		public override string ValueType
		{
			get
			{
				return base.ValueType;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("ValueType");
				// Only the X509v3 value type is accepted. Any other string throws a format
				// exception.
				if (value != "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509v3")
					throw new SecurityFormatException(SR.GetString("WSE532", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd"));

				base.ValueType = value;
			}
		}

		/// <summary>
		/// Verifies that the supplied X.509 certificate meets the criteria for this class of security token.
		/// </summary>
		public override bool SupportsDataEncryption
		{
			get
			{
				if (_certificate == null)
					throw new InvalidOperationException();

				return X509Util.SupportsKeyEncipherment(_certificate);
			}
		}

		/// <summary>
		/// Verifies that the supplied X.509 certificate meets the criteria for this class of security token.
		/// </summary>
		public override bool SupportsDigitalSignature
		{
			get
			{
				if (_certificate == null)
					throw new InvalidOperationException();

				return X509Util.SupportsDigitalSignature(_certificate);
			}
		}

		public void Verify()
		{
			// A certificate outside its validity period fails here, before any store is opened.
			if (_certificate == null || !X509Util.IsCurrent(_certificate))
				throw new SecurityFault("An invalid security token was provided", SecurityFault.InvalidSecurityTokenCode);

			// verify if certificate is trusted
			if(WebServicesConfiguration.SecurityConfiguration.VerifyTrust)
				VerifyTrust ();
		}

		private void VerifyTrust()
		{
			X509Certificate2Collection collection = null;

			// Disallowed overrides TrustedPeople (we check there first)
			X509Store xStore = new X509Store (StoreName.Disallowed, WebServicesConfiguration.SecurityConfiguration.StoreLocation);
			// Disallowed is checked first, so a certificate listed there is rejected even if it is
			// also in TrustedPeople or chains to a trusted root.
			xStore.Open (OpenFlags.ReadOnly);
			try {
				collection = xStore.Certificates;
				foreach (X509Certificate2 cert in collection) {
					// Thumbprints are compared as exact strings.
					if (cert.Thumbprint.Equals (_certificate.Thumbprint))
						throw new System.Security.SecurityException (SR.GetString ("WSE521", _certificate.Subject));
				}
			}
			finally {
				// mark all certs in the collection as not having a private key available,
				// so that the GC can clean them up faster
				foreach (X509Certificate2 c in collection)
					c.Reset();

				xStore.Close ();
			}

			bool found = false;
			// - check "TrustedPeople" store first if mode is TrustedPeopleOrChain or FromTokenOrConfig
			if (WebServicesConfiguration.SecurityConfiguration.VerificationMode == VerificationMode.FromTokenOrConfig
			    || WebServicesConfiguration.SecurityConfiguration.VerificationMode == VerificationMode.TrustedPeopleOrChain) {
				xStore = new X509Store (StoreName.TrustedPeople, WebServicesConfiguration.SecurityConfiguration.StoreLocation);
				xStore.Open (OpenFlags.ReadOnly);
				try {
					collection = xStore.Certificates;
					foreach (X509Certificate2 c in collection) {
						// A TrustedPeople entry counts only while it is itself within its validity
						// period.
						bool match = X509Util.IsCurrent (c) && c.Thumbprint.Equals (_certificate.Thumbprint);
						if (match) {
							found = true;
							break;
						}
					}
				}
				finally {
					// mark all certs in the collection as not having a private key available,
					// so that the GC can clean them up faster
					foreach (X509Certificate2 c in collection)
						c.Reset ();

					xStore.Close ();
				}
			}

			// - (If not found in TrustedPeople) Build a chain
			if (!found) {
				// With FromTokenOrConfig and no test root allowed, a certificate missing from
				// TrustedPeople is rejected here.
				if (WebServicesConfiguration.SecurityConfiguration.AllowTestRoot
				    || WebServicesConfiguration.SecurityConfiguration.VerificationMode == VerificationMode.TrustedPeopleOrChain
				    || WebServicesConfiguration.SecurityConfiguration.VerificationMode == VerificationMode.ChainOnly) {
					X509Chain chain;
					
					// True builds the chain in the machine context, matching the configured store
					// location.
					if (WebServicesConfiguration.SecurityConfiguration.StoreLocation == StoreLocation.LocalMachine)
						chain = new X509Chain (true);
					else
						chain = new X509Chain (false);
					
					// The finally block resets the chain elements even when VerifyChain throws.
					try {
						VerifyChain (chain);
					}
					finally {
						// mark all certs in the chain elements as not having a private key available,
						// so that the GC can clean them up faster
						X509ChainElementCollection elements = chain.ChainElements;
						foreach (X509ChainElement element in elements)
							element.Certificate.Reset();

						chain.Reset ();
					}
				}
				else
					throw new System.Security.SecurityException(SR.GetString("WSE3003"));
			}
		}

		private void VerifyChain(X509Chain chain)
		{
			bool valid = false;
			string msg = null;
			try {
				// Only these modes build a chain. In any other mode the chain stays empty, so the
				// test-root branch below cannot pass.
				if (WebServicesConfiguration.SecurityConfiguration.VerificationMode == VerificationMode.TrustedPeopleOrChain
				    || WebServicesConfiguration.SecurityConfiguration.VerificationMode == VerificationMode.ChainOnly) {
					// The revocation setting comes from configuration and must be set before
					// Build.
					chain.ChainPolicy.RevocationMode = WebServicesConfiguration.SecurityConfiguration.RevocationMode;
					valid = chain.Build (_certificate);
				}
			}
			catch (System.Security.Cryptography.CryptographicException e) {
				// ignore since this might be a test CA not installed on the platform
				// note: the exception is passed only for reporting
				msg = e.Message;
			}

			// A failed chain is still accepted only when the test root is allowed and every
			// condition below holds.
			if (!valid && WebServicesConfiguration.SecurityConfiguration.AllowTestRoot) {
				// the test root is only accepted as the anchor of an otherwise valid chain
				X509ChainElementCollection elements = chain.ChainElements;
				// At least two elements are needed, a leaf and a root, so a self-signed token
				// certificate alone never passes.
				if (elements.Count > 1) {
					X509Certificate2 root = elements[elements.Count - 1].Certificate;
					// The root must differ from the token certificate, be self-issued, and have
					// "Root Agency" in its subject. The chain may carry no status beyond the flags
					// allowed below.
					if (!Utility.CompareArray (root.GetCertHash (), _certificate.GetCertHash ())
					    && root.Subject == root.Issuer
					    && root.Subject.Contains ("Root Agency")
					    && HasOnlyUntrustedRootStatus (chain)) {
						valid = true;
					}
				}
			}
			if (!valid) {
				// The exception message, if there was one, is included in the error. Otherwise the
				// generic not-trusted message is used.
				if (msg == null || msg.Length == 0)
					throw new System.Security.SecurityException (SR.GetString ("WSE3003"));
				else
					throw new System.Security.SecurityException (SR.GetString ("WSE537", msg));
			}
		}

		private static bool HasOnlyUntrustedRootStatus(X509Chain chain)
		{
			// Any status flag outside these three, such as an expired element, makes the chain
			// unacceptable.
			X509ChainStatusFlags allowed = X509ChainStatusFlags.UntrustedRoot
				| X509ChainStatusFlags.RevocationStatusUnknown
				| X509ChainStatusFlags.OfflineRevocation;
			foreach (X509ChainStatus status in chain.ChainStatus) {
				if ((status.Status & ~allowed) != X509ChainStatusFlags.NoError)
					return false;
			}
			return true;
		}

		private X509Certificate2 _certificate = null;
		private RSA _key;
		private RSA _publicKey;
	}
}
