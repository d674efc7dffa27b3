/*
 * Extends the family key with a license key and an optional activation amount. Equality and
 * hashing use the key, ignoring case, plus the inherited version and product name, and leave the
 * activation amount out, so identities that differ only in that amount match. Ordering goes
 * through one shared LicenseIdentityStableComparer.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Licensing
{
	/// <summary>
	/// Represents license data distinguishing keys.
	/// </summary>
	public class LicenseIdentity : LicenseFamilyIdentity, ILicenseIdentity
	{
		protected string LicenseKey { get; }
		protected int? AmountToActivate { get; }

		public LicenseIdentity(string licenseKey, int licenseVersion, string productName, int? amountToActivate = null)
			: base(licenseVersion, productName)
		{
			if (licenseKey == null)
			{
				throw new ArgumentNullException(nameof(licenseKey));
			}

			LicenseKey = licenseKey;
			AmountToActivate = amountToActivate;
		}

		string ILicenseIdentity.LicenseKey => LicenseKey;
		int? ILicenseIdentity.AmountToActivate => AmountToActivate;

		public override string ToString()
		{
			return $"[Key: {LicenseKey}, Version: {LicenseVersion}, Product: {ProductName}]";
		}

		public static readonly IComparer<ILicenseIdentity> StableComparer = new LicenseIdentityStableComparer();
		public int CompareTo(ILicenseIdentity other)
		{
			if (other == null)
			{
				throw new ArgumentNullException(nameof(other));
			}

			// A null other throws instead of sorting first.
			return StableComparer.Compare(this, other);
		}

		public bool Equals(ILicenseIdentity other)
		{
			if (other == null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			return string.Equals(LicenseKey, other.LicenseKey, StringComparison.OrdinalIgnoreCase)
				&& base.Equals(other);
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

			// A plain family identity without a key falls back to the base comparison, which
			// ignores the license key.
			return (obj is ILicenseIdentity anotherIdentity)
				? Equals(anotherIdentity)
				: base.Equals(obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int hashCode = StringComparer.OrdinalIgnoreCase.GetHashCode(LicenseKey);
				// The key hash is combined with the base hash, which already covers version and
				// product name.
				hashCode = (hashCode * 397) ^ base.GetHashCode();
				return hashCode;
			}
		}
	}
}
