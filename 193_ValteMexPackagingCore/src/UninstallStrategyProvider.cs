using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Packaging.Contract;

namespace ValteMex.Packaging.Core
{
	/// <summary>
	/// Provides information about uninstall strategy from package 
	/// specified by rules
	/// </summary>
	internal class UninstallStrategyProvider : IUninstallStrategyProvider
	{
		/// <summary>
		/// Keyed by file path with case ignored, since paths in rules and on disk may differ only
		/// in case.
		/// </summary>
		private readonly Dictionary<string, List<PackageUninstallRule>> keepFileRules = new Dictionary<string, List<PackageUninstallRule>>(StringComparer.InvariantCultureIgnoreCase);

		/// <summary>
		/// Initializes new instance of UninstallStrategyProvider
		/// </summary>
		public UninstallStrategyProvider()
		{
			
		}

		/// <summary>
		/// Initializes new instance of UninstallStrategyProvider
		/// </summary>
		/// <param name="packageRules">Rules specifying uninstall behaviour</param>
		public UninstallStrategyProvider(IEnumerable<PackageUninstallRule> packageRules)
		{
			ParameterCheck.IsNotNull(packageRules, "packageRules", "You must provide list of rules");

			foreach (var rule in packageRules)
			{
				// Only Keep rules are indexed; any other action leaves the file to be removed as
				// usual.
				var filesToKeep = rule.FileRules.Where(f => f.Action == UninstallAction.Keep);
				foreach (var fileToKeep in filesToKeep)
				{
					string filePath = fileToKeep.FilePath;

					List<PackageUninstallRule> packageRulesForFile;

					if (!keepFileRules.TryGetValue(filePath, out packageRulesForFile))
					{
						// One file may be kept by several packages or version ranges, so each path
						// holds a list of rules.
						keepFileRules[filePath] = packageRulesForFile = new List<PackageUninstallRule>();
					}

					packageRulesForFile.Add(rule);
				}
			}
		}

		/// <summary>
		/// Determines whether given file should be kept or not
		/// </summary>
		/// <param name="installedPackage">Information about installed package</param>
		/// <param name="filePath">file path</param>
		/// <returns>True if the file should be kept</returns>
		public bool KeepInstalledFile(IPackageIdentifier installedPackage, string filePath)
		{
			ParameterCheck.IsNotNull(installedPackage, "installedPackage", "You must provide information about packages.");
			List<PackageUninstallRule> packageRulesForFile;
			// A file is kept only when some rule names the same package id and its version
			// interval contains the installed version; an unknown path gives false.
			return keepFileRules.TryGetValue(filePath, out packageRulesForFile) 
				&& packageRulesForFile.Any(n=>n.PackageId == installedPackage.PackageId 
										&& n.ApplicableVersionInterval.Contains(installedPackage.Version));
		}
	}
}
