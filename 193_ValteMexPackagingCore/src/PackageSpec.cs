using System;

using ValteMex.Packaging.Contract;

namespace ValteMex.Packaging.Core
{
    /// <summary>
    /// Specification of components to requested to be installed 
    /// </summary>
    public sealed class PackageSpec : IPackageSpec, IEquatable<PackageSpec>
    {
        /// <summary>
        /// Name
        /// </summary>
        public PackageID PackageId { get; private set; }

        /// <summary>
        /// Version Constrints
        /// </summary>
        public VersionInterval VersionInterval { get; private set; }

        /// <summary>
        /// Feature
        /// </summary>
        public Maybe<FeatureName> Feature { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="packageId">Id</param>
        /// <param name="interval">Version constraints</param>
        public PackageSpec(PackageID packageId, VersionInterval interval)
            : this(packageId, interval, Maybe<FeatureName>.None)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="packageId">Id</param>
        /// <param name="interval">Version constraints</param>
        /// <param name="feature">Feature</param>
        public PackageSpec(PackageID packageId, VersionInterval interval, Maybe<FeatureName> feature)
        {
            // Rejecting nulls here lets Equals, GetHashCode and ToString use the three properties
            // without null checks. Callers express "no feature" with Maybe<FeatureName>.None, not
            // null.
            ParameterCheck.IsNotNull(packageId, nameof(packageId));
            ParameterCheck.IsNotNull(interval, nameof(interval));
            ParameterCheck.IsNotNull(feature, nameof(feature));

            this.PackageId = packageId;
            this.VersionInterval = interval;
            this.Feature = feature;
        }

        /// <summary>
        /// Compares two instances
        /// </summary>
        /// <param name="other">Object to compare with</param>
        /// <returns>True if they equal</returns>
        public bool Equals(PackageSpec other)
        {
            // ReferenceEquals is used instead of == because the == operator goes through
            // Object.Equals back into this method, which would recurse forever.
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Two specs are equal only when package, interval and feature all match, so the same
            // package with different intervals counts as two distinct requests.
            return PackageId.Equals(other.PackageId) &&
                    VersionInterval.Equals(other.VersionInterval) &&
                    Feature.Equals(other.Feature);
        }

        /// <summary>
        /// Compares two instances
        /// </summary>
        /// <param name="obj">Object to compare with</param>
        /// <returns>True if they equal</returns>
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

            // The class is sealed, so the type test accepts only PackageSpec itself.
            return obj is PackageSpec && this.Equals((PackageSpec)obj);
        }

        /// <summary>
        /// Linq compatible hash function
        /// </summary>
        /// <returns>Hash</returns>
        public override int GetHashCode()
        {
            // Equal specs must give equal hashes. This holds because every value mixed in here is
            // also compared in Equals.
            return (((this.PackageId.GetHashCode() * 397) ^ this.PackageId.GetHashCode()) * 397) ^ this.Feature.GetHashCode();
        }

        /// <summary>
        /// Checks equality
        /// </summary>
        /// <param name="left">Left operand</param>
        /// <param name="right">Right operand</param>
        /// <returns>True if equal</returns>
        public static bool operator ==(PackageSpec left, PackageSpec right)
        {
            // Object.Equals returns true when both are null and false when only one is, before it
            // calls the virtual Equals.
            return Object.Equals(left, right);
        }

        /// <summary>
        /// Checks inequality
        /// </summary>
        /// <param name="left">Left operand</param>
        /// <param name="right">Right operand</param>
        /// <returns>True if not equal</returns>
        public static bool operator !=(PackageSpec left, PackageSpec right)
        {
            return !Object.Equals(left, right);
        }

        /// <summary>
        /// String representation
        /// </summary>
        /// <returns>The string</returns>
        public override string ToString()
        {
            // The feature is always appended, so its text when absent comes from the Maybe's own
            // ToString.
            return this.PackageId + " " + this.VersionInterval + " " + this.Feature;
        }
    }
}
