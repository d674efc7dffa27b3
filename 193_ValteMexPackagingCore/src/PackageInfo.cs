using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Packaging.Contract;

namespace ValteMex.Packaging.Core
{
    /// <summary>
    /// A package version with the constraints it puts on other packages.
    /// </summary>
    public sealed class PackageInfo : IPackageInfo
    {
        public PackageInfo(PackageID packageId, Version version, IEnumerable<IConstraints> constraints)
        {
            ParameterCheck.IsNotNull(packageId, nameof(packageId));
            ParameterCheck.IsNotNull(version, nameof(version));
            ParameterCheck.IsNotNull(constraints, nameof(constraints));

            PackageId = packageId;
            Version = version;
            Constraints = constraints.ToArray();
        }

        public PackageID PackageId { get; }

        public Version Version { get; }

        public IEnumerable<IConstraints> Constraints { get; }

        public override string ToString()
        {
            return PackageId + " " + Version;
        }
    }
}
