/*
 * Holds a license version and product name as an immutable key whose equality and hash treat the
 * product name case-insensitively, so it works in Contains checks and hashed collections; the
 * values are reachable from outside only through the ILicenseFamilyIdentity interface.
 */
using System;

namespace ValteMex.Orion.Licensing
{
	/// <summary>
	/// Represents license data distinguishing keys.
	/// </summary>
	public class LicenseFamilyIdentity : ILicenseFamilyIdentity
	{
		protected int LicenseVersion { get; }
		protected string ProductName { get; }

		public LicenseFamilyIdentity(int licenseVersion, string productName)
		{
			if (productName == null)
			{
				throw new ArgumentNullException(nameof(productName));
			}

			LicenseVersion = licenseVersion;
			ProductName = productName;
		}

		int ILicenseFamilyIdentity.LicenseVersion => LicenseVersion;
		string ILicenseFamilyIdentity.ProductName => ProductName;

		public override string ToString()
		{
			return $"[LicenseVersion: {LicenseVersion}, ProductName: {ProductName}]";
		}

		public bool Equals(ILicenseFamilyIdentity other)
		{
			if (other == null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			return LicenseVersion == other.LicenseVersion
			    && string.Equals(ProductName, other.ProductName, StringComparison.OrdinalIgnoreCase);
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

			// Any ILicenseFamilyIdentity implementation can compare equal, not only this class.
			return obj is ILicenseFamilyIdentity anotherIdentity
				&& Equals(anotherIdentity);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int hashCode = LicenseVersion;
				// The hash follows the same ordinal ignore-case rule as Equals, so version 4 with
				// "Dravonix" and with "DRAVONIX" hash alike; unchecked lets the multiply by 397
				// wrap on overflow.
				hashCode = (hashCode * 397) ^ StringComparer.OrdinalIgnoreCase.GetHashCode(ProductName);
				return hashCode;
			}
		}
	}
}
