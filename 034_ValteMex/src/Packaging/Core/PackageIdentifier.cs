namespace ValteMex.Packaging.Core
{
    using System;

    using ValteMex.Packaging.Contract;

    /// <summary>
    /// Package ID and version parsed from text.
    /// </summary>
    internal class PackageIdentifier : IPackageIdentifier
    {
        internal PackageIdentifier(string packageId, string version)
        {
            this.PackageId = new PackageID(packageId);
            // Throws when version is not a valid version string, such as "1" or "abc". Example:
            // "2.1" parses. A blank packageId throws first.
            this.Version = new Version(version);
        }

        #region Implementation of IPackageIdentifier

        public PackageID PackageId { get; private set; }

        public Version Version { get; private set; }

        #endregion
    }
}
