/*
 * Read-only snapshot of installed products and components, the operating system and database
 * versions, and whether a reboot is pending. All members are getters, so consumers cannot change
 * the snapshot through this interface.
 */
using System.Collections.Generic;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.ObjectModel
{
    /// <summary>
    /// Provides an information about installed products
    /// </summary>
    public interface ICurrentSetupInfo
    {
        IReadOnlyList<ProductModel> Products { get; }
        IReadOnlyList<ProductModel> Components { get; }
        OsVersions OsVersion { get; }
        DbVersions DbVersion { get; }
        bool IsPendingReboot { get; }
    }
}
