using System;

namespace ValteMex.Orion.Core.SharedCredentials
{
	/// <summary>
	/// Defines the properties that should be included in the credentials property bag.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
	public sealed class CredentialPropertyAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CredentialPropertyAttribute" /> class.
		/// </summary>
		public CredentialPropertyAttribute()
		{
			// Properties are stored unencrypted unless a property opts in with Encrypted = true.
			Encrypted = false;
		}

		/// <summary>
		/// Positional string of the property when it will be saved to credential properties
		/// </summary>
		public string PositionalString { get; private set; }

		/// <summary>
		/// Defines if credential is encrypted in the database
		/// </summary>
		public bool Encrypted { get; set; }
	}
}
