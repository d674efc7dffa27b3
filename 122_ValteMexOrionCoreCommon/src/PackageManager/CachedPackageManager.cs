/*
 * Wraps another package manager and serves its installed-package list from a cache with
 * expiration. Lookups reuse one list until the interval passes; the cache then calls RefreshFunc
 * to ask the wrapped manager again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Common.Utility;
using ValteMex.Orion.Core.Common.Internals;

namespace ValteMex.Orion.Core.Common.PackageManager
{
    sealed class CachedPackageManager : IPackageManager
    {
        readonly CacheWithExpiration<IEnumerable<PackageInfo>> cache;
        readonly IPackageManager manager;

        internal CachedPackageManager(IPackageManager manager, int cacheIntervalInSeconds)
        {
            ParameterCheck.IsNotNull(manager, nameof(manager));
            this.manager = manager;
            cache = new CacheWithExpiration<IEnumerable<PackageInfo>>(cacheIntervalInSeconds, RefreshFunc);
        }

        /// <summary>
        /// The package id match here is ordinal and case-sensitive, unlike SwisPackageManager,
        /// which ignores case.
        /// </summary>
        public bool IsPackageInstalled(string packageId) => GetInstalledPackages().Any(it => it.PackageId.Equals(packageId));

        /// <summary>
        /// Returns null when no cached package matches.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageId) => GetInstalledPackages().FirstOrDefault(it => it.PackageId.Equals(packageId));

        public IEnumerable<PackageInfo> GetInstalledPackages()
        {
            return cache.Get();
        }

        IEnumerable<PackageInfo> RefreshFunc()
        {
            return manager.GetInstalledPackages();
        }
    }
}
