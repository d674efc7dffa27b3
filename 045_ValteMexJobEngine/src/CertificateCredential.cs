using System;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.Serialization;
using ValteMex.JobEngine.Serialization;

namespace ValteMex.JobEngine
{
    /// <summary>
    /// Represents a descriptor for Windows certificate.
    /// </summary>
    [DataContract(Name = "CertificateCredential", Namespace = "http://schemas.valtemex.com/2007/10/jobengine")]
    public sealed class CertificateCredential
    {
        /// <summary>
        /// Parameterless constructor leaves Subject as an empty string, unlike the validating
        /// constructor, and store location and name at their enum defaults.
        /// </summary>
        public CertificateCredential()
        { }

        /// <summary>
        /// Rejects null and empty subjects; the Subject setter later rejects only null, so an empty
        /// subject can still be assigned afterwards.
        /// </summary>
        public CertificateCredential(string subject, StoreLocation storeLocation, StoreName storeName)
        {
            if (subject == null) { throw new ArgumentNullException("subject"); }
            if (subject == String.Empty) { throw new ArgumentException("Subject cannot be empty", "subject"); }
            
            this.subject = subject;
            this.storeLocation = storeLocation;
            this.storeName = storeName;
        }

        /// <summary>
        /// Gets or sets certificate subject distinguished name
        /// </summary>
        [DataMember(Name = "Subject", Order = 1)]
        public string Subject
        {
            get { return subject; }
            set
            {
                if (value == null) { throw new ArgumentNullException("value"); }
                subject = value;
            }
        }

        /// <summary>
        /// Gets or sets certificate store location
        /// </summary>
        [DataMember(Name = "StoreLocation", Order = 1)]
        public StoreLocation StoreLocation
        {
            get { return storeLocation; }
            set { storeLocation = value; }
        }

        /// <summary>
        /// Gets or sets certificate store name
        /// </summary>
        [DataMember(Name = "StoreName", Order = 1)]
        public StoreName StoreName
        {
            get { return storeName; }
            set { storeName = value; }
        }

        #region Equality implementation

        /// <summary>
        /// Returns a value indicating whether this instance is equal to a specified object
        /// </summary>
        /// <returns>true if the objects are equal, otherwise false</returns>
        public override bool Equals(object obj)
        {
            // The type check makes comparison with any other type, including null, return false.
            if (obj == null || (!(obj is CertificateCredential))) { return false; }
            CertificateCredential other = obj as CertificateCredential;
            return (Subject == other.Subject
                && StoreLocation == other.StoreLocation
                && StoreName == other.StoreName);
        }

        /// <summary>
        /// Returns a value indicating whether two objects of specific type are considered equal
        /// </summary>
        /// <param name="lhs">An object to compare to <paramref name="rhs"/></param>
        /// <param name="rhs">An object compare to <paramref name="lhs"/></param>
        /// <returns>
        /// true if objects are equal, otherwise false
        /// </returns>
        public static bool operator ==(CertificateCredential lhs, CertificateCredential rhs)
        {
            // Reference check first, so two null operands compare equal without dereferencing
            // either.
            if (object.ReferenceEquals(rhs, lhs))
            {
                return true;
            }

            // Casting to object avoids recursing into this overloaded operator.
            if ((object)rhs == null || (object)lhs == null)
            {
                return false;
            }

            // Subject comparison is ordinal and case-sensitive, so subjects differing only in case
            // are unequal.
            return lhs.Subject == rhs.Subject
                && lhs.StoreLocation == rhs.StoreLocation
                && lhs.StoreName == rhs.StoreName;
        }

        /// <summary>
        /// Returns a value indicating whether two objects of specific type are considered unequal
        /// </summary>
        /// <param name="lhs">An object to compare to <paramref name="rhs"/></param>
        /// <param name="rhs">An object compare to <paramref name="lhs"/></param>
        /// <returns>
        /// true if objects are unequal, otherwise false
        /// </returns>
        public static bool operator !=(CertificateCredential lhs, CertificateCredential rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Returns a hash code for this instance
        /// </summary>
        /// <returns>A hash code for this instance</returns>
        public override int GetHashCode()
        {
            // XOR of the three hashes; equal instances always hash alike because the same three
            // fields decide Equals.
            return subject.GetHashCode() ^
                    storeLocation.GetHashCode() ^
                    storeName.GetHashCode();
        }
        #endregion

        /// <summary>
        /// Throws ArgumentNullException for a null credential; the reported parameter name differs
        /// from the argument name.
        /// </summary>
        public static string ToXml(CertificateCredential credential)
        {
            if ((object)credential == null)
            {
                throw new ArgumentNullException("description");
            }

            return SerializationHelper<CertificateCredential>.ToXmlString(credential);
        }

        /// <summary>
        /// Only null is rejected here; empty or malformed XML is left to the serializer.
        /// </summary>
        public static CertificateCredential FromXml(string xml)
        {
            if (xml == null)
            {
                throw new ArgumentNullException("xml");
            }

            return SerializationHelper<CertificateCredential>.FromXml(xml);
        }

        private StoreLocation storeLocation;
        private StoreName storeName;
        private string subject = String.Empty;
    }
}
