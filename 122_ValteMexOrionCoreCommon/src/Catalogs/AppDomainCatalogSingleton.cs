/*
 * Shares one AppDomainCatalog, created by Lazy on the first Instance read, so all callers share
 * its parts cache.
 */
using System;

namespace ValteMex.Orion.Core.Common.Catalogs
{
    public class AppDomainCatalogSingleton
    {
        private AppDomainCatalogSingleton() { }

        private static readonly Lazy<AppDomainCatalog> _instance = new Lazy<AppDomainCatalog>(
            () => new AppDomainCatalog());

        public static AppDomainCatalog Instance => _instance.Value;
    }
}
