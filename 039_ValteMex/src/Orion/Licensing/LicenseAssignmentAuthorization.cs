/*
 * Decides whether the principal given at construction may assign a particular license. Orion
 * modules, HA pools and additional blanket licenses need the system principal. Additional or
 * stackable pollers and additional websites accept a user or the system principal, and any other
 * license is allowed.
 */
using System;
using System.Security.Claims;

namespace ValteMex.Orion.Licensing
{
	public class LicenseAssignmentAuthorization
	{
		private readonly ClaimsPrincipal _principal;

		public LicenseAssignmentAuthorization(ClaimsPrincipal principal)
		{
			if (principal == null)
				throw new ArgumentNullException(nameof(principal));
			// Rejects a principal that InternalPrincipal does not treat as licensing, so IsAllowed
			// only ever runs for such a principal.
			InternalPrincipal.ThrowIfNotLicensing(principal);
			_principal = principal;
		}

		public bool IsAllowed(License license)
		{
			if (license == null)
				throw new ArgumentNullException(nameof(license));

			// Checks run in order, so a license matching several kinds is decided by the first
			// one.
			if (KnownLicenses.IsOrionModule(license))
				return InternalPrincipal.IsSystem(_principal);

			if (KnownLicenses.IsAdditionalPoller(license) ||
			    KnownLicenses.IsStackablePoller(license) ||
			    KnownLicenses.IsAdditionalWebsite(license))
				return InternalPrincipal.IsUser(_principal) || InternalPrincipal.IsSystem(_principal);

			if (KnownLicenses.IsHAPool(license))
				return InternalPrincipal.IsSystem(_principal);

			if (KnownLicenses.IsAdditionalBlanket(license))
				return InternalPrincipal.IsSystem(_principal);

			return true;
		}
	}
}
