/*
 * Wraps a non-blank package identifier. Equality, hashing and the == and != operators all ignore
 * case by ordinal comparison, and ordering uses String.CompareTo on the underlying text.
 */
namespace ValteMex.Packaging.Contract
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Package identifier.
    /// </summary>
    public sealed class PackageID : IEquatable<PackageID>, IComparable<PackageID>
    {
        public string Value { get; private set; }

        /// <summary>
        /// Null, empty or whitespace-only text throws ArgumentException naming the parameter.
        /// </summary>
        public PackageID(string packageID)
        {
            if (string.IsNullOrWhiteSpace(packageID))
            {
                throw new ArgumentException("PackageID must be valid.", nameof(packageID));
            }

            Value = packageID;
        }

        #region IEquatable

        public bool Equals(PackageID other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Equality ignores case, and GetHashCode uses the same comparer, so two IDs differing
            // only in case share one dictionary slot.
            return string.Equals(this.Value, other.Value, StringComparison.OrdinalIgnoreCase);
        }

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

            return obj is PackageID && Equals((PackageID)obj);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Value);
        }

        public static bool operator ==(PackageID left, PackageID right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(PackageID left, PackageID right)
        {
            return !Equals(left, right);
        }

        public override string ToString()
        {
            return Value;
        }

        #endregion

        /// <summary>
        /// String.CompareTo compares by the current culture and counts case, so IDs that are Equal
        /// can still compare non-zero. A null other throws NullReferenceException.
        /// </summary>
        public int CompareTo(PackageID other)
        {
            return Value.CompareTo(other.Value);
        }
    }
}
