/*
 * Pairs a half-open version interval with a DbVersions value. The constructor rejects null
 * arguments and any interval whose lower bound is not strictly below its upper bound.
 */
using System;
using ValteMex.Administration.Contract.Utils;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Utils
{
    public class DbVersionRange
    {
        public Version LowerVersionBound { get; private set; }
        public Version UpperVersionBound { get; private set; }
        public DbVersions DbVersion { get; private set; }

        public DbVersionRange(Version lowerVersionBound, Version upperVersionBound, DbVersions dbVersion)
        {
            Require.NotNull(lowerVersionBound, nameof(lowerVersionBound));
            Require.NotNull(upperVersionBound, nameof(upperVersionBound));
            Require.NotNull(dbVersion, nameof(dbVersion));

            LowerVersionBound = lowerVersionBound;
            UpperVersionBound = upperVersionBound;
            DbVersion = dbVersion;

            if (LowerVersionBound >= UpperVersionBound)
            {
                throw new ArgumentException("Invalid bounds");
            }
        }

        /// <summary>
        /// The lower bound is inclusive and the upper bound is exclusive: with bounds 1.0 and 2.0,
        /// version 1.0 is contained and 2.0 is not.
        /// </summary>
        public bool Contains(Version versionItem)
        {
            return LowerVersionBound <= versionItem && versionItem < UpperVersionBound ;
        }
    }
}
