using System;
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Contains version and version specification. 
    /// </summary>
    [ExcludeFromCodeCoverage]
    [Obsolete("Gen3 Licensing support")]
    public class ProductVersionData
    {
        #region constructors

        /// <summary>
        /// Constructor with version information only.
        /// </summary>
        /// <param name="version"><see cref="Version"/>, must not be null.</param>
        public ProductVersionData(Version version) : this(version, string.Empty) { }
        /// <summary>
        /// Constructor taking both version and version specification. 
        /// </summary>
        /// <param name="version"><see cref="Version"/>, must not be null.</param>
        /// <param name="versionSpecification">Version specification, e.g. "RC 4". Cannot be null.</param>
        public ProductVersionData(Version version, string versionSpecification)
        {
            // A null version is rejected because ToString and the == operator read Version without
            // a null check.
            if (version == null)
            {
                throw new ArgumentNullException(nameof(version));
            }

            // A null specification is stored as empty, so the (version) and (version, null)
            // constructors build equal objects.
            if (versionSpecification == null)
            {
                versionSpecification = string.Empty;
            }

            Version = version;
            VersionSpecification = versionSpecification;
        }

        #endregion

        #region public properties

        /// <summary>
        /// Gets <see cref="Version"/> of the product.
        /// </summary>
        public Version Version { get; private set; }

        /// <summary>
        /// Gets more detailed version specification (e.g. "RC 4").
        /// </summary>
        public string VersionSpecification { get; private set; }

        /// <summary>
        /// Gets <see cref="ProductVersionData"/> with empty values (version = 0.0.0.0 and version spec = string.Empty)
        /// </summary>
        public static ProductVersionData Empty
        {
            get
            {
                return empty;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Returns a string that represents the current object - basically product's version as returned by <see cref="Version.ToString()"/> plus version specification.
        /// </summary>
        /// <returns>A string that represents the current object</returns>
        public override string ToString()
        {
            var toString = Version.ToString();

            if (!string.IsNullOrEmpty(VersionSpecification))
            {
                toString += " " + VersionSpecification;
            }

            return toString;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact runtime type must match, so a derived instance never equals a base
            // instance even when the values agree.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((ProductVersionData)obj);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Must be declared before use by Empty; static field initialisers run in textual order,
        /// but Empty is only read after the type is initialised, so it is never null here.
        /// </summary>
        private static readonly ProductVersionData empty = new ProductVersionData(new Version(0, 0, 0, 0), string.Empty);

        /// <inheritdoc />
        protected bool Equals(ProductVersionData other)
        {
            // Specification comparison is ordinal and case-sensitive, so "RC 4" and "rc 4" are not
            // equal.
            return Equals(Version, other.Version) && string.Equals(VersionSpecification, other.VersionSpecification);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked
            {
                // Combines both fields with the multiplier 397 so that equal objects hash alike;
                // unchecked lets the product wrap instead of throwing on overflow.
                return ((Version != null ? Version.GetHashCode() : 0) * 397) ^ (VersionSpecification != null ? VersionSpecification.GetHashCode() : 0);
            }
        }

        /// <summary>
        /// Compares given <see cref="ProductVersionData"/> objects for equality. 
        /// </summary>
        /// <param name="a"><see cref="ProductVersionData"/> to be compared.</param>
        /// <param name="b"><see cref="ProductVersionData"/> to be compared.</param>
        public static bool operator ==(ProductVersionData a, ProductVersionData b)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(a, b))
                return true;

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
                return false;

            // Uses Version's value equality, so it agrees with Equals for non-null operands.
            return a.Version == b.Version && a.VersionSpecification == b.VersionSpecification;
        }

        /// <summary>
        /// Compares given <see cref="ProductVersionData"/> objects for inequality.
        /// </summary>
        /// <param name="a"><see cref="ProductVersionData"/> to be compared.</param>
        /// <param name="b"><see cref="ProductVersionData"/> to be compared.</param>
        public static bool operator !=(ProductVersionData a, ProductVersionData b)
        {
            return !(a == b);
        }

        #endregion
    }
}
