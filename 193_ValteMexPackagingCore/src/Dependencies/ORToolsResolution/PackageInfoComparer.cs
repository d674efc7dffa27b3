/*
 * Orders package infos by package id string and then by version, and rejects null arguments or
 * missing ids with exceptions.
 */
namespace ValteMex.Packaging.Core.Dependencies.ORToolsResolution
{
    using System;
    using System.Collections.Generic;

    using ValteMex.Packaging.Contract;

    public class PackageInfoComparer : IComparer<IPackageInfo>
    {
        public int Compare(IPackageInfo x, IPackageInfo y)
        {
            if (x == null)
            {
                throw new ArgumentNullException("x");
            }

            // A null id or id value raises ArgumentOutOfRangeException, which keeps it distinct
            // from a null argument.
            if (x.PackageId == null || x.PackageId.Value == null) 
            {
                throw new ArgumentOutOfRangeException("x");
            }

            if (y == null)
            {
                throw new ArgumentNullException("y");
            }

            if (y.PackageId == null || y.PackageId.Value == null)
            {
                throw new ArgumentOutOfRangeException("y");
            }

            // string.CompareTo uses the current culture, so the order of ids can differ between
            // cultures; equal ids fall through to version order, so A 1.0 sorts before A 2.0.
            int packageIdComparision = x.PackageId.Value.CompareTo(y.PackageId.Value);
            if (packageIdComparision == 0)
            {
                return x.Version.CompareTo(y.Version);
            }

            return packageIdComparision;
        }
    }
}
