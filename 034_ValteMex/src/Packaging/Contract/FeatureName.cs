/*
 * Wraps a non-blank feature name as a value type whose equality and hashing ignore case by ordinal
 * comparison. The constructor throws on blank text, while Parse turns blank text into Maybe.None,
 * which suits optional input.
 */
namespace ValteMex.Packaging.Contract
{
    using System;

    /// <summary>
	/// A kind of package. Filter for packages.
	/// </summary>
    public sealed class FeatureName : IEquatable<FeatureName>
    {
        public string Value { get; private set; }

        /// <summary>
        /// Rejects null, empty and whitespace-only text, so every instance holds a usable Value.
        /// </summary>
        public FeatureName(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("value");
            }
            Value = value;
        }

        /// <summary>
        /// Checks before constructing, so blank input gives None rather than the constructor's
        /// ArgumentException.
        /// </summary>
        public static Maybe<FeatureName> Parse(string featureName)
        {
            if (string.IsNullOrWhiteSpace(featureName))
            {
                return Maybe.None<FeatureName>();
            }

            return Maybe.FromInstance(new FeatureName(featureName));
        }

        public override string ToString()
        {
            return Value;
        }

        #region IEquatable

        public bool Equals(FeatureName other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // "Net" and "NET" are equal here, and GetHashCode uses the same comparer so hashed
            // collections agree.
            return string.Equals(Value, other.Value, StringComparison.OrdinalIgnoreCase);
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

            return obj is FeatureName && Equals((FeatureName)obj);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Value);
        }

        /// <summary>
        /// The static object.Equals returns true for two nulls and false for one null, and
        /// otherwise calls the overridden Equals.
        /// </summary>
        public static bool operator ==(FeatureName left, FeatureName right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(FeatureName left, FeatureName right)
        {
            return !Equals(left, right);
        }

        #endregion
    }
}
