using System;

using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Extensions
{
	public static class LicenseDetailExtensions
	{
		/// <summary>
		/// Determines whether or not the license instance is a non-perpetual license.
		/// </summary>
		/// <param name="licenseDetail">The detail upon which to determine the state.</param>
		/// <returns><c>true</c> if the <see cref="ILicenseDetail"/> is non-perpetual; <c>false</c> otherwise.</returns>
		public static bool IsNonPerpetual(this ILicenseDetail licenseDetail)
		{
			if (licenseDetail == null)
                throw new ArgumentNullException(nameof(licenseDetail));
            if (licenseDetail.LicenseType != LicenseType.Commercial)
				return false;
			if (licenseDetail.IsTempKey)
				return false;
			// Only commercial, non-temporary licenses with a real expiry date count as
			// non-perpetual; MaxValue marks perpetual.
			return licenseDetail.Expiration != DateTime.MaxValue;
		}
	}
}
