/*
 * Immutable holder for a package id and its lower and upper version bounds; all three must be
 * non-null.
 */
using System;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.DataProviders
{
    public class PackageVersionRange
    {
        public PackageVersionRange(string id, Version minVersion, Version maxVersion)
        {
            Require.NotNull(id, nameof(id));
            Require.NotNull(minVersion, nameof(minVersion));
            Require.NotNull(maxVersion, nameof(maxVersion));

            // Upper-casing with the invariant culture gives the same Id to ids that differ only in
            // case.
            Id = id.ToUpperInvariant();
            MinVersion = minVersion;
            MaxVersion = maxVersion;
        }

        public string Id { get; }

        public Version MinVersion { get; }

        public Version MaxVersion { get; }
    }
}
