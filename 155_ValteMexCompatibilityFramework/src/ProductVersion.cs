using System;
using System.Runtime.Serialization;

namespace ValteMex.Compatibility.Framework
{
    [DataContract]
    public class ProductVersion
    {
        [DataMember]
        private readonly Version NormalizedVersion;

        public ProductVersion(string version)
        {
            // A malformed non-empty string makes the System.Version constructor throw instead.
            if (string.IsNullOrEmpty(version))
                throw new ArgumentNullException("version");
            NormalizedVersion = Normalize(new Version(version));
        }

        public ProductVersion(Version version)
        {
            if (version == null)
                throw new ArgumentNullException("version");
            NormalizedVersion = Normalize(version);
        }

        /// <summary>
        /// Negative arguments make the System.Version constructor throw.
        /// </summary>
        public ProductVersion(int major, int minor, int build)
        {
            NormalizedVersion = Normalize(new Version(major, minor, build));
        }

        /// <summary>
        /// System.Version reports -1 for unset minor or build, so "3" becomes 3.0.0.0.
        /// </summary>
        private Version Normalize(Version version)
        {
            return new Version(version.Major, version.Minor < 0 ? 0 : version.Minor,
                               version.Build < 0 ? 0 : version.Build, 0);
        }

        public static bool operator ==(ProductVersion v1, ProductVersion v2)
        {
            // Two nulls are equal; one null is never equal to a value.
            if (ReferenceEquals(v1, null) || ReferenceEquals(v2, null))
                return ReferenceEquals(v1, v2);
            return v1.NormalizedVersion == v2.NormalizedVersion;
        }

        public static bool operator !=(ProductVersion v1, ProductVersion v2)
        {
            return !(v1 == v2);
        }

        public static bool operator <(ProductVersion v1, ProductVersion v2)
        {
            if (ReferenceEquals(v1, null) || ReferenceEquals(v2, null))
                return false;
            return v1.NormalizedVersion < v2.NormalizedVersion;
        }

        public static bool operator >=(ProductVersion v1, ProductVersion v2)
        {
            return !(v1 < v2);
        }

        public static bool operator >(ProductVersion v1, ProductVersion v2)
        {
            if (ReferenceEquals(v1, null) || ReferenceEquals(v2, null))
                return false;
            return v1.NormalizedVersion > v2.NormalizedVersion;
        }

        public static bool operator <=(ProductVersion v1, ProductVersion v2)
        {
            return !(v1 > v2);
        }

        /// <summary>
        /// Reached only from Equals(object) after the null and type checks, so other is never null
        /// here.
        /// </summary>
        protected bool Equals(ProductVersion other)
        {
            return Equals(NormalizedVersion, other.NormalizedVersion);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != GetType())
                return false;
            return Equals((ProductVersion) obj);
        }

        public override int GetHashCode()
        {
            // Constructors always set the field; it can only be null if deserialization left it
            // unset.
            return NormalizedVersion != null ? NormalizedVersion.GetHashCode() : 0;
        }

        public override string ToString()
        {
            // Prints three parts, for example "3.2.0" for input "3.2".
            return NormalizedVersion.ToString(3);
        }
    }
}
