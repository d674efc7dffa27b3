using ValteMex.Orion.Core.Common.Models;
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common
{
	/// <summary>
	/// Used to get info about installed modules in Orion.
	/// </summary>
	public class ModulesCollectorWrapper : IModulesCollectorWrapper
	{
		#region IModuleCollectorWrapper Members

		/// <summary>
		/// Gets customer GUId
		/// </summary>
		public Guid GetCustomerUniqueId()
		{
			// Instance wrapper over the static ModulesCollector, so callers can use
			// IModulesCollectorWrapper and replace it in tests.
			return ModulesCollector.GetCustomerUniqueId();
		}

		/// <summary>
		/// Gets the list of informations about all installed modules
		/// </summary>
		public List<ModuleInfo> GetInstalledModules()
		{
			return ModulesCollector.GetInstalledModules();
		}

		/// <summary>
		/// Gets the informations about specific module
		/// </summary>
		/// <param name="moduleTag">Module tag</param>
		/// <returns></returns>
		public ModuleInfo GetModuleInfo(string moduleTag)
		{
			return ModulesCollector.GetModuleInfo(moduleTag);
		}

		/// <summary>
		/// Gets the version of the module
		/// </summary>
		/// <param name="moduleTag">Moudle tag</param>
		/// <returns>Version as string in format Major.Minor.Build Ex. "2.0.1.202"</returns>
		public Version GetModuleVersion(string moduleTag)
		{
			return ModulesCollector.GetModuleVersion(moduleTag);
		}
        /// <summary>
        /// Same entry-assembly file version as ModulesCollector.GetObservabilityVersion.
        /// </summary>
        public string GetObservabilityVersion()
        {
            return ModulesCollector.GetObservabilityVersion();
        }

        /// <summary>
        /// Check for module by his tag
        /// </summary>
        /// <param name="moduleTag">Tag of module</param>
        public bool IsModuleInstalled(string moduleTag)
		{
			return ModulesCollector.IsModuleInstalled(moduleTag);
		}

		/// <summary>
		/// Check for module by his navigation tab name
		/// </summary>
		/// <param name="moduleTab">key of access to the module, as would you expect it been.   (not the header Label)</param>
		public bool IsModuleInstalledbyTabName(string moduleTab)
		{
			return ModulesCollector.IsModuleInstalledbyTabName(moduleTab);
		}

		#endregion
	}
}
