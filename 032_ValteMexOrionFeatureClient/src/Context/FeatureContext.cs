using System;

namespace ValteMex.Orion.Feature.Client.Context
{
	/// <summary>
	/// Represents context where feature set is needed.
	/// </summary>
	/// <remarks>Equality is case-insensitive and determined by user name.</remarks>
	public readonly struct FeatureContext : IEquatable<FeatureContext>
	{

		/// <summary>
		/// Initializes new instance of <see cref="FeatureContext"/>.
		/// </summary>
		/// <param name="user">User (e.g. UE). Empty value is treated as universal user who has access solely to global features.</param>
		public FeatureContext(string user)
		{
			// Null and empty users both count as empty, yet they are equal only with one another.
			// Null hashes to 0, which matches default.
			User = user;
		}

		/// <summary>
		/// Gets value indicating if the instance is empty.
		/// </summary>
		public bool IsEmpty => string.IsNullOrEmpty(User);

		/// <summary>
		/// Gets user (e.g. UE). Empty value is treated as universal user who has access solely to global features.
		/// </summary>
		public string User { get; }

		/// <summary>
		/// Gets default instance of <see cref="FeatureContext"/> that doesn't filter any features.
		/// </summary>
		public static FeatureContext Default => default;

		#region Equality members

		public bool Equals(FeatureContext other)
	    {
		    // Comparison ignores case, so "Admin" and "admin" share cache entries and filter
		    // entries.
		    return string.Equals(User, other.User, StringComparison.InvariantCultureIgnoreCase);
	    }

	    /// <inheritdoc />
	    public override string ToString()
	    {
		    return IsEmpty ? "empty" : $"user: {User}";
	    }

	    public override bool Equals(object obj)
	    {
		    return obj is FeatureContext context && Equals(context);
	    }

	    public override int GetHashCode()
	    {
		    // This hash must stay consistent with Equals, which ignores case, or dictionary
		    // lookups fail.
		    return User != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(User) : 0;
	    }

	    public static bool operator ==(FeatureContext left, FeatureContext right)
	    {
		    return left.Equals(right);
	    }

	    public static bool operator !=(FeatureContext left, FeatureContext right)
	    {
		    return !left.Equals(right);
	    }

		#endregion
	}
}
