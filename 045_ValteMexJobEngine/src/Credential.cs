using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Xml;
using ValteMex.JobEngine.Security;

namespace ValteMex.JobEngine
{
    /// <summary>
    /// Data contract class that can store credentials of any type encapsulated in the job credentials. 
    /// </summary>
    [DataContract(Name = "Credential", Namespace = "http://schemas.valtemex.com/2008/03/jobengine")]
    public sealed class Credential
    {
        /// <summary>
        /// Method creates a credential object and encrypts the credential payload using RSA
        /// </summary>
        /// <param name="credential">The credential payload.</param>
        /// <param name="rsa">RSA encryption object</param>
        public Credential(CredentialBase credential, RSA rsa)
        {
            if (credential == null)
            {
                throw new ArgumentNullException("credential");
            }

            if (rsa == null)
            {
                throw new ArgumentNullException("rsa");
            }

            // The type is read from the payload before it is serialized, so a payload's own type
            // string is kept even when the XML is wrapped by RSA encryption.
            this.jobCredentialType = credential.CredentialType;

            string xml = credential.ToXmlString();
            XmlDocument doc = new XmlDocument();
            // LoadXml throws on malformed XML, so a payload whose ToXmlString is not well-formed
            // fails here before any encryption.
            doc.LoadXml(xml);

            // Only the first node of the parsed document is encrypted; an XML declaration or
            // leading comment in the payload would make the cast fail.
            this.credentials = Encrypt(XmlEncryptionHelper.RSAEncrypt(
                (XmlElement)doc.FirstChild,
                "protectedCredential",
                rsa,
                "rsaKey"));
        }

        /// <summary>
        /// Method creates a credential object and sets the <paramref name="credentialType"/> with the <paramref name="credential"/> without any encryption
        /// </summary>
        /// <param name="credential">The credential payload.</param>
        /// <param name="credentialType">The credential type.</param>
        internal Credential(XmlElement credential, string credentialType)
        {
            if (credential == null)
            {
                throw new ArgumentNullException("credential");
            }

            if (credentialType == null)
            {
                throw new ArgumentNullException("credentialType");
            }

            // An empty type string is rejected separately from null because both constructors need
            // a usable type for equality and hashing.
            if (credentialType.Length == 0)
            {
                throw new System.ArgumentException("jobCredential type is empty", "credentialType");
            }

            this.jobCredentialType = credentialType;
            // This overload stores the element as given; the name Encrypt here does not add any
            // cipher step.
            this.credentials = Encrypt(credential);
        }

        /// <summary>
        /// Method creates a credential object and sets the <paramref name="credentialType"/>, encrypting the credential payload using RSA
        /// </summary>
        /// <param name="credential">The credential payload.</param>
        /// <param name="credentialType">The credential type.</param>
        /// <param name="rsa">RSA encryption object</param>
        internal Credential(XmlElement credential, string credentialType, RSA rsa)
        {
            if (credential == null)
            {
                throw new ArgumentNullException("credential");
            }

            if (credentialType == null)
            {
                throw new ArgumentNullException("credentialType");
            }

            if (credentialType.Length == 0)
            {
                throw new System.ArgumentException("jobCredential type is empty", "credentialType");
            }

            if (rsa == null)
            {
                throw new ArgumentNullException("rsa");
            }

            this.jobCredentialType = credentialType;
            // The RSA-wrapped element replaces the plain payload, so Data later returns the
            // protected form, not the original XML.
            this.credentials = Encrypt(XmlEncryptionHelper.RSAEncrypt(credential, "protectedCredential", rsa, "rsaKey"));
        }

        /// <summary>
        /// Method creates a credential object initialized as empty
        /// </summary>
        private Credential()
        {
        }

        /// <summary>
        /// An empty instance.
        /// </summary>
        public static Credential Empty
        {
            get
            {
                return Credential.empty;
            }
        }

        /// <summary>
        /// Gets the credential type.
        /// </summary>
        /// <value>The credential type.</value>
        public string CredentialType
        {
            get
            {
                return this.jobCredentialType;
            }
        }

        /// <summary>
        /// Initializes the empty instance.
        /// </summary>
        static Credential()
        {
            // The shared empty instance has no payload, so its Data is null and its hash depends
            // only on the type.
            empty = new Credential();
            empty.jobCredentialType = ValteMex.JobEngine.Security.CredentialTypeUri.None;
        }

        /// <summary>
        /// Gets or sets the xml element representing the credential payload
        /// </summary>
        /// <value>The credential payload.</value>
        [DataMember(Name="Data", Order = 1)]
        public XmlElement Data
        {
            get
            {
                // Credentials built by the private constructor, including Empty, have no payload
                // and report null instead of throwing.
                if (credentials == null)
                {
                    return null;
                }

                return Decrypt(credentials);
            }

            set
            {
                // Data can be set only by the serializer between OnDeserializing and
                // OnDeserialized; any other caller gets InvalidOperationException.
                if (!deserializing)
                {
                    throw new InvalidOperationException();
                }

                // A missing payload on the wire leaves the field null, so Data reads back as null.
                if (value == null)
                {
                    return;
                }

                this.credentials = Encrypt(value);
            }
        }

        /// <summary>
        /// Gets the hash code representing this instance
        /// </summary>
        /// <returns>Value type Int</returns>
        public override int GetHashCode()
        {
            // The payload part uses the element's reference hash, so two equal-looking payloads in
            // different objects usually hash differently.
            return CredentialType.GetHashCode() ^ (this.credentials != null ? this.credentials.GetHashCode() : 0);
        }

        /// <summary>
        /// Implements the == (equality) operator.
        /// </summary>
        /// <param name="lhs">The first Credential to compare.</param>
        /// <param name="rhs">The second Credential to compare.</param>
        /// <returns>
        /// <c>True</c> if equal; otherwise <c>false</c>.
        /// </returns>
        public static bool operator ==(Credential lhs, Credential rhs)
        {
            if (object.ReferenceEquals(rhs, lhs))
            {
                return true;
            }

            // Casting to object avoids recursing into this operator.
            if (rhs == (object)null || lhs == (object)null)
            {
                return false;
            }

            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Implements the != (not equal) operator.
        /// </summary>
        /// <param name="lhs">The first Credential to compare.</param>
        /// <param name="rhs">The second Credential to compare.</param>
        /// <returns>
        /// <c>True</c> if not equal; otherwise <c>false</c>.
        /// </returns>
        public static bool operator !=(Credential lhs, Credential rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Determines whether the given object is equal to the current Credential.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current System.Object.</param>
        /// <returns>
        /// <c>true</c> if the specified object  is equal to the current object; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // If parameter is null or not a Credential, return false.
            if (obj == null || !(obj is Credential))
            {
                return false;
            }
            else
            {
                Credential userNameCred = obj as Credential;
                // Data is compared by reference, so two credentials are equal only when they
                // return the same element object, not when their XML matches.
                return CredentialType == userNameCred.CredentialType &&
                    ReferenceEquals(Data, userNameCred.Data);
            }
        }

        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            deserializing = true;
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            deserializing = false;
        }

        private XmlElement Encrypt(XmlElement value)
        {
            // The element is attached to its owner document only if that document is still empty,
            // so Decrypt can later read it back as the first child.
            if (value.OwnerDocument.FirstChild == null)
                value.OwnerDocument.AppendChild(value);

            return value;
        }

        private XmlElement Decrypt(XmlElement value)
        {
            // Returns the document's first child, which is the stored element only when Encrypt
            // attached it; an element from a document that already had content returns that
            // content instead.
            return (XmlElement)value.OwnerDocument.FirstChild;
        }

        private static readonly Credential empty;

        [DataMember(Name = "CredentialType", Order = 1, IsRequired = true)]
        private string jobCredentialType;

        private bool deserializing;

        private System.Xml.XmlElement credentials;
    }
}
