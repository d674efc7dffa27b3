using System.Collections.Generic;
using System.Linq;
using ValteMex.Packaging.Contract;

namespace ValteMex.Packaging.Core
{
    /// <summary>
    /// Uninstall rules of one package, for the versions in ApplicableVersionInterval.
    /// </summary>
    public class PackageUninstallRule
    {
        public PackageUninstallRule(PackageID packageId, VersionInterval applicableVersionInterval, IEnumerable<UninstallFileRule> fileRules)
        {
            PackageId = packageId;
            ApplicableVersionInterval = applicableVersionInterval;
            FileRules = fileRules.ToArray();
        }

        public PackageID PackageId { get; }

        public VersionInterval ApplicableVersionInterval { get; }

        public IEnumerable<UninstallFileRule> FileRules { get; }
    }

    /// <summary>
    /// What happens to one deployed file when its package is uninstalled.
    /// </summary>
    public class UninstallFileRule
    {
        public UninstallFileRule(string filePath, UninstallAction action)
        {
            FilePath = filePath;
            Action = action;
        }

        public string FilePath { get; }

        public UninstallAction Action { get; }
    }
}
