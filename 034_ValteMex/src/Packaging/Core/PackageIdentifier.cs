/*
 * Pairs a PackageID with a Version as one key. Equality needs both parts to match, the ID ignoring
 * case, and the hash mixes both parts.
 */
namespace ValteMex.Packaging.Core
{
    using System;

    using ValteMex.Packaging.Contract;

    internal class PackageIdentifier : IPackageIdentifier, IEquatable<PackageIdentifier>
    {
        internal PackageIdentifier(PackageID packageId, Version version)
        {
            this.PackageId = packageId;
            this.Version = version;
        }

        /// <summary>
        /// Throws when the ID is blank (ArgumentException from PackageID) or when the version text
        /// is malformed (from the Version constructor).
        /// </summary>
        internal PackageIdentifier(string packageId, string version)
        {
            this.PackageId = new PackageID(packageId);
            this.Version = new Version(version);
        }

        #region Implementation of IPackageIdentifier

        public PackageID PackageId { get; private set; }

        public Version Version { get; private set; }

        #endregion

        public bool Equals(PackageIdentifier other)
        {
            // PackageID == ignores case, and Version == compares every part, so "Pkg" 1.0 equals
            // "pkg" 1.0 but not "pkg" 1.0.0.
            return other != null && this.PackageId == other.PackageId && this.Version == other.Version;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as PackageIdentifier);
        }

        public override int GetHashCode()
        {
            // Uses PackageID's case-insensitive hash, so identifiers that are Equal hash alike.
            return (this.PackageId.GetHashCode() * 397) ^ this.Version.GetHashCode();
        }
    }
}
