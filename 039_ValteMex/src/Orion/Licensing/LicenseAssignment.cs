/*
 * Pairs a license identity with a consumer identity as an immutable value whose equality requires
 * both parts to match. The hash combines both parts, so equal pairs hash alike.
 */
using System;

namespace ValteMex.Orion.Licensing
{
	public class LicenseAssignment : IEquatable<LicenseAssignment>
	{
		public LicenseAssignment(ILicenseIdentity license, ILicenseConsumerIdentity consumer)
		{
			if(license == null)
				throw new ArgumentNullException(nameof(license));
			if(consumer == null)
				throw new ArgumentNullException(nameof(consumer));
			this.License = license;
			Consumer = consumer;
		}

		public ILicenseIdentity License { get; }
		public ILicenseConsumerIdentity Consumer { get; }

		public bool Equals(LicenseAssignment other)
		{
			if (other == null)
				return false;

			if (ReferenceEquals(this, other))
				return true;

			return this.License.Equals(other.License) && Consumer.Equals(other.Consumer);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			if (ReferenceEquals(this, obj))
				return true;
			// Requires the exact runtime type, so an instance of a derived type never equals a
			// base-type instance.
			if (obj.GetType() != GetType())
				return false;

			return Equals((LicenseAssignment) obj);
		}

		public override int GetHashCode()
		{
			return (this.License.GetHashCode()*397) ^ Consumer.GetHashCode();
		}

		public override string ToString()
		{
			return $"[License: {this.License}, Consumer: {Consumer}]";
		}
	}
}
