/*
 * Removes source items from an install chain when a later source item would write a local file
 * with the same name, keeping only the last one for each file name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.InstallExecutor.InstallerConditions;

/// <summary>
/// Represents an InstallChainFilter that removes certificates with duplicate files.
/// </summary>
public class DuplicateFilesInstallChainSubFilter : IInstallChainSubFilter
{
    /// <summary>
    /// Filters duplicate item entries.
    /// </summary>
    public IEnumerable<InstallChainItem> Filter(IEnumerable<InstallChainItem> installChain)
    {
        var items = installChain.ToArrayIfNeeded();
        var duplicates = GetItemsThatWouldBeOverwritten(items);

        // Except returns a set difference, so identical references that repeat in the chain also
        // collapse to one entry.
        return items.Except(duplicates).ToArray();
    }

    private static IEnumerable<InstallChainItem> GetItemsThatWouldBeOverwritten(IEnumerable<InstallChainItem> items)
    {
        // Only non-virtual source items with absolute repository URIs are compared. GroupBy keeps
        // chain order within each group and groups file names case-sensitively, so "A.msi" and
        // "a.msi" stay separate.
        return items.Where(x => x.ResourceType == ResourceType.Source && !x.IsVirtual && x.InstallerRepository.IsAbsoluteUri)
            .GroupBy(GetLocalFileName)
            .SelectMany(GetAllButLast)
            .ToArray();
    }

    private static string GetLocalFileName(InstallChainItem item)
    {
        return Path.GetFileName(item.InstallerRepository.LocalPath);
    }

    /// <summary>
    /// For a group holding items at chain positions 1 and 4, this yields position 1, so the later
    /// item survives.
    /// </summary>
    private static IEnumerable<InstallChainItem> GetAllButLast(IEnumerable<InstallChainItem> items)
    {
        return items.Reverse().Skip(1);
    }
}
