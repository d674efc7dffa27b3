using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ValteMex.Licensing.Framework;
using ValteMex.Licensing.Framework.Interfaces;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Module.Models;

namespace ValteMex.Orion.Core.Common
{
	/// <summary>
	/// Specifies installed modules provider.
	/// </summary>
	internal interface IInstalledProductSource
	{
		/// <summary>
		/// Gets installed modules.
		/// </summary>
		/// <returns>Installed modules.</returns>
		IEnumerable<ModuleInfo> GetModules();
	}

	/// <summary>
	/// Default installed modules provider.
	/// </summary>
	internal class InstalledProductSource : IInstalledProductSource
	{
		IEnumerable<ModuleInfo> IInstalledProductSource.GetModules()
		{
			return ModulesCollector.GetInstalledModules();
		}
	}

	/// <summary>
	/// Wraps the given modules into provider.
	/// </summary>
	internal class CachedProductSource : IInstalledProductSource
	{
		private readonly ReadOnlyCollection<ModuleInfo> Modules;

		public CachedProductSource(IEnumerable<ModuleInfo> modules)
		{
			if (modules == null)
				throw new ArgumentNullException(nameof(modules));

			// Snapshot of the modules: later changes to the passed sequence are not seen.
			Modules = modules.ToList().AsReadOnly();
		}

		public IEnumerable<ModuleInfo> GetModules()
		{
			return Modules;
		}
	}

	/// <summary>
	/// Specifies licenses provider.
	/// </summary>
	internal interface IProductLicenseSource
	{
		/// <summary>
		/// Gets licenses.
		/// </summary>
		IEnumerable<IProductLicense> GetLicenses();
	}

	/// <summary>
	/// Base class for licenses provider.
	/// </summary>
	internal abstract class LicenseManagerProductLicenseSource : IProductLicenseSource
	{
		private readonly ILicenseManagerGen3 Manager;

		protected abstract IEnumerable<IProductLicense> GetLicenses(ILicenseManagerGen3 manager);

		protected LicenseManagerProductLicenseSource(ILicenseManagerGen3 licenseManager)
		{
			if (licenseManager == null)
				throw new ArgumentNullException(nameof(licenseManager));

			Manager = licenseManager;
		}

		public IEnumerable<IProductLicense> GetLicenses()
		{
			// Materialised once per call, so callers can enumerate it repeatedly; a null result
			// becomes an empty array.
			return GetLicenses(Manager)?.ToArray() ?? Array.Empty<IProductLicense>();
		}
	}

	/// <summary>
	/// Every license provider from <see cref="ILicenseManagerGen3"/>.
	/// </summary>
	internal class EveryProductLicenseSource : LicenseManagerProductLicenseSource
	{
		public EveryProductLicenseSource(ILicenseManagerGen3 manager)
			: base(manager)
		{

		}

		protected override IEnumerable<IProductLicense> GetLicenses(ILicenseManagerGen3 manager)
		{
			return ((ILicenseManager)manager).GetLicenses();
		}
	}

	/// <summary>
	/// Only the newest active license for product provider.
	/// </summary>
	internal class NewestActiveLicenseSource : LicenseManagerProductLicenseSource
	{
		public NewestActiveLicenseSource(ILicenseManagerGen3 manager)
			: base(manager)
		{

		}

		protected override IEnumerable<IProductLicense> GetLicenses(ILicenseManagerGen3 manager)
		{
			return ((ILicenseManager)manager).GetActiveLicenses(true);
		}
	}

	/// <summary>
	/// Licensed product info provider.
	/// </summary>
	internal class LicensedProductSource : ILicensedProductSource
	{
		private static readonly Log log = new Log();

		#region Properties

		private readonly IInstalledProductSource installed;

		private readonly IProductLicenseSource source;

		#endregion


		/// <summary>
		/// Create licensed product provider from given source and installed modules provider.
		/// </summary>
		/// <param name="source">Licenses provider.</param>
		/// <param name="installed">Installed modules provider.</param>
		/// <returns>New provider.</returns>
		public static ILicensedProductSource Create(IProductLicenseSource source, IInstalledProductSource installed)
		{
			return new LicensedProductSource(source, installed);
		}

		/// <summary>
		/// Create licensed product provider from given source and installed modules provider.
		/// </summary>
		/// <param name="source">Licenses provider.</param>
		/// <param name="installed">Installed modules provider.</param>
		protected LicensedProductSource(IProductLicenseSource source, IInstalledProductSource installed)
		{
			if (source == null)
				throw new ArgumentNullException(nameof(source));
			if (installed == null)
				throw new ArgumentNullException(nameof(installed));

			this.installed = installed;
			this.source = source;
		}

		/// <summary>
		/// Lazy iterator: each enumeration reads modules and licenses again and builds new
		/// LicensedProduct objects.
		/// </summary>
		IEnumerable<ILicensedProduct> ILicensedProductSource.GetLicensedModules()
		{
			var products = installed.GetModules().ToList();

			var allLicenses = source.GetLicenses().ToList();
			foreach (var module in products)
			{
				int moduleLicenseVersion;
				// Accepts an integer such as "3", or a dotted version such as "3.1" that is
				// reduced to its major part 3; any other value skips the module.
				if (!int.TryParse(module.LicenseVersion, out moduleLicenseVersion))
				{
					Version version;
					if (!Version.TryParse(module.LicenseVersion, out version))
					{
						log.DebugFormat("Unable to parse license version of module '{0}' from given string:'{1}'.", module.ProductName, module.LicenseVersion);
						continue;
					}
					moduleLicenseVersion = version.Major;
				}


				// Product names are compared with ordinal, case-sensitive Equals here, unlike the
				// case-insensitive checks in LicensedProductInfo.
				var filteredModuleLicenses = allLicenses.Where(lic => lic.ProductName.Equals(module.LicenseName)).ToList();
				filteredModuleLicenses = filteredModuleLicenses.Where(lic => lic.LicenseVersion == moduleLicenseVersion).ToList();

				if (module.AdditionalLicenses != null && module.AdditionalLicenses.Any())
				{
					// Versions are matched as strings, so "3" matches license version 3 but "3.0"
					// does not. A license may be added twice if it matches both this and the main
					// filter.
					var additionalLicences = module.AdditionalLicenses.SelectMany(addLic =>
						allLicenses
							.Where(lic => lic.ProductName.Equals(addLic.Name) &&
										  lic.LicenseVersion.ToString().Equals(addLic.Version)));
					filteredModuleLicenses.AddRange(additionalLicences);
				}

				// Modules without any matching license are not returned.
				if (filteredModuleLicenses.Any())
					yield return new LicensedProduct(filteredModuleLicenses, module);
			}
		}
	}
}
