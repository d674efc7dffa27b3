namespace ValteMex.Internationalization.Annotations
{
	using System;

	/// <summary>
	/// Indicates that marked element should be localized or not.
	/// </summary>
	/// <example>
	/// <code>
	/// [LocalizationRequired]
	/// public class Foo {
	///		private string str = "my string"; // Warning: Localizable string
	/// }
	/// </code>
	/// </example>
    [AttributeUsage(AttributeTargets.All, Inherited = true, AllowMultiple = false)]
    public sealed class LocalizationRequiredAttribute : Attribute
    {
		/// <summary>
		/// Returns whether the value of the given object is equal to the current <see cref="LocalizationRequiredAttribute"/>.
		/// </summary>
		/// <param name="obj">obj to test the value equality of</param>
		/// <returns>Boolean: true if the current <see cref="LocalizationRequiredAttribute"/> is equal to the value of the provided object, false otherwise</returns>
        public override bool Equals(object obj)
        {
            var casted = obj as LocalizationRequiredAttribute;

            // Matches any LocalizationRequiredAttribute with the same Required value, unlike the
            // typed overload, which also requires base attribute equality.
            return casted != null && casted.Required == Required;
        }

		/// <summary>
		/// Returns whether the value of the given object is equal to the current <see cref="LocalizationRequiredAttribute"/>.
		/// </summary>
		/// <param name="other">other to test the value equality of</param>
		/// <returns>Boolean: true if the current <see cref="LocalizationRequiredAttribute"/> is equal to the value of the provided object, false otherwise</returns>
		public bool Equals(LocalizationRequiredAttribute other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Base Attribute equality compares field values, so this adds the Required check on
            // top of that comparison.
            return base.Equals(other) && other.Required.Equals(Required);
        }

		/// <summary>
		/// Returns a hash code combining the base attribute hash code with <see cref="Required"/>.
		/// </summary>
		/// <returns>hash code of the current <see cref="LocalizationRequiredAttribute"/></returns>
        public override int GetHashCode()
        {
            // Overflow in the multiply is intended to wrap instead of throwing in a checked
            // context.
            unchecked
            {
                // Multiplying by 397 mixes the base hash before Required is XORed in, so true and
                // false give different codes.
                return base.GetHashCode() * 397 ^ Required.GetHashCode();
            }
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="LocalizationRequiredAttribute"/> class.
		/// </summary>
		/// <param name="required">true if the annotated element should be localized, false otherwise</param>
        public LocalizationRequiredAttribute(bool required) => Required = required;

		/// <summary>
		/// bool value indicating whether the token is required to be localized
		/// </summary>
        public bool Required { get; set; }
    }
}
