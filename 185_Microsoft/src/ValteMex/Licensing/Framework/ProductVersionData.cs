using System;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Container for data on product's installed version.
    /// </summary>
    public class ProductVersionData
    {
        /// <summary>
        /// Shared singleton instance. It is immutable outside the class because all setters are
        /// private.
        /// </summary>
        private static readonly ProductVersionData empty = new ProductVersionData(new Version(0, 0, 0, 0), String.Empty);

        /// <summary>
        /// Creates new instance of a container.
        /// </summary>
        /// <param name="version">Product's version</param>
        public ProductVersionData(Version version)
            : this(version, String.Empty)
        {
        }

        /// <summary>
        /// Creates new instance of a container.
        /// </summary>
        /// <param name="version">Product's version</param>
        /// <param name="versionSpecification">Additional decription of a version</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="version"/> is not specified</exception>
        public ProductVersionData(Version version, string versionSpecification)
        {
            if (null == version)
            {
                throw new ArgumentNullException("version");
            }

            // Null is normalised to empty, so VersionSpecification is never null. Two instances
            // differing only by null versus empty therefore compare equal.
            if (null == versionSpecification)
            {
                versionSpecification = String.Empty;
            }
            
            Version = version;
            VersionSpecification = versionSpecification;
        }

        /// <summary>
        /// The version of a product
        /// </summary>
        public Version Version { get; private set; }

        /// <summary>
        /// The additional description of a version.
        /// </summary>
        public string VersionSpecification { get; private set; }

        /// <summary>
        /// Represents an empty version data. Version is 0.0.0.0 and version description is an empty string.
        /// </summary>
        public static ProductVersionData Empty
        {
            get { return empty; }
        }


        /// <summary>
        /// <see cref="Object.ToString()"/>
        /// </summary>
        public override string ToString()
        {
            String result = Version.ToString();
            if (!String.IsNullOrEmpty(VersionSpecification))
            {
                result = result + " " + VersionSpecification;
            }
            return result;
        }

        /// <summary>
        /// <see cref="Object.Equals(object)"/>
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type check means a derived instance is never equal to a base instance, even
            // with the same data.
            if (obj.GetType() != GetType()) return false;
            return Equals((ProductVersionData)obj);
        }

        /// <summary>
        /// Compares two ProductVersionData objects
        /// </summary>
        /// <param name="other">The first version data for comparison</param>
        /// <returns>Returns true if both are equal</returns>
        protected bool Equals(ProductVersionData other)
        {
            return Equals(Version, other.Version) && string.Equals(VersionSpecification, other.VersionSpecification);
        }

        /// <summary>
        /// <see cref="Object.GetHashCode"/>
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                // Hashes the same two fields that Equals compares, so equal instances give equal
                // hashes.
                return ((Version != null ? Version.GetHashCode() : 0) * 397) ^ (VersionSpecification != null ? VersionSpecification.GetHashCode() : 0);
            }
        }


        /// <summary>
        /// Compares two ProductVersionData objects
        /// </summary>
        /// <param name="a">The first version data for comparison</param>
        /// <param name="b">The second version data for comparison</param>
        /// <returns>Returns true if both are equal</returns>
        public static bool operator ==(ProductVersionData a, ProductVersionData b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            // The casts to object avoid calling this operator recursively when checking for null.
            if ((object)a == null || (object)b == null)
            {
                return false;
            }
            return a.Version == b.Version && a.VersionSpecification == b.VersionSpecification;
        }

        /// <summary>
        /// Compares two ProductVersionData objects
        /// </summary>
        /// <param name="a">The first version data for comparison</param>
        /// <param name="b">The second version data for comparison</param>
        /// <returns>Returns true if not equal</returns>
        public static bool operator !=(ProductVersionData a, ProductVersionData b)
        {
            return !(a == b);
        }
    }
}
