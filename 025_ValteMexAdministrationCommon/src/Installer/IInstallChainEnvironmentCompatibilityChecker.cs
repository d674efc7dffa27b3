/*
 * Contract answering which operating systems and databases can host a set of products, either as a
 * full list or as a yes/no check for one version. Every question has two overloads: one takes
 * install chain items, the other takes catalog product models. Callers can therefore ask about
 * plain products or about an already built chain.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.Installer
{
    public interface IInstallChainEnvironmentCompatibilityChecker
    {
        IReadOnlyCollection<OsVersions> GetCompatibleOSes(IReadOnlyCollection<InstallChainItem> chain);

        IReadOnlyCollection<OsVersions> GetCompatibleOSes(IReadOnlyCollection<ProductModel> products);

        bool IsOsCompatible(IReadOnlyCollection<InstallChainItem> chain, OsVersions os);

        bool IsOsCompatible(IReadOnlyCollection<ProductModel> products, OsVersions os);


        IReadOnlyCollection<DbVersions> GetCompatibleDatabases(IReadOnlyCollection<InstallChainItem> chain);

        IReadOnlyCollection<DbVersions> GetCompatibleDatabases(IReadOnlyCollection<ProductModel> products);

        bool IsDbCompatible(IReadOnlyCollection<InstallChainItem> chain, DbVersions db);

        bool IsDbCompatible(IReadOnlyCollection<ProductModel> products, DbVersions db);
    }
}
