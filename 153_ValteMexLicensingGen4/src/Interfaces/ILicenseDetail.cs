/*
 * Read-only summary of one license as callers see it: type, product, version, expiry dates and
 * days left, customer id, thumbprint and an optional primary quantity. Features and Strings are
 * marked NotNull, and GetValue and GetString look up single values by name, with GetValue able to
 * return null.
 */
using ValteMex.Licensing.Gen4.Models;
using System;
using System.Collections.ObjectModel;

namespace ValteMex.Licensing.Gen4.Interfaces
{
    public interface ILicenseDetail
    {
        bool IsExpired { get; }
        bool IsTempKey { get; }
        bool IsReleaseCandidate { get; }

        LicenseType LicenseType { get; }

        string ProductName { get; }

        int LicenseVersion { get; }

        string DisplayName { get; }

        string ActivationKey { get; }

        uint LicenseFamilyId { get; }

        DateTime Expiration { get; }

        DateTime OriginalExpiration { get; }

        DateTime MaintenanceExpiration { get; }

        int ExpirationDaysLeft { get; }

        string CustomerId { get; }

        string Thumbprint { get; }

        ulong? PrimaryQuantity { get; }

        [NotNull]
        ReadOnlyCollection<LicenseFeature> Features { get; }

        [NotNull]
        ReadOnlyCollection<LicenseString> Strings { get; }

        ulong? GetValue(string name);

        string GetString(string name);
    }
}
