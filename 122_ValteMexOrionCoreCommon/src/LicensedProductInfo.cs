/*
 * Builds the licensing view of one installed product by combining its licenses, its module
 * description and build details read from the registry. Constructors store the licenses, search
 * the registry for extended build info and then attach the module, optionally copying features and
 * element limits from another product description. AddLicense, which backs UpdateLicenses, keeps
 * the license list to a single customer and to one license version per product name. Registry and
 * read errors are logged instead of thrown, so an object can still be built when that data is
 * missing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Win32;
using ValteMex.Licensing.Framework;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common
{
	// ReSharper disable once ClassWithVirtualMembersNeverInherited.Global
	internal class LicensedProductInfo : ProductInfo, ILicensedProductInfo
	{
		private static readonly Log log = new Log();

		private List<IProductLicense> _licenses;

		public Version AssmFileVersion { get; private set; }
		public Version AssemblyVersion { get; private set; }

		public DateTime BuildTimeStamp { get; private set; }

		public ModuleInfo Module { get; private set; }

		/// <summary>
		/// The first license in the list is the primary one, and it is null when the list is empty
		/// or unset.
		/// </summary>
		public IProductLicense License => _licenses?.FirstOrDefault();

		public IEnumerable<IProductLicense> Licenses => _licenses;

		/// <summary>
		/// Rejects a license whose non-blank CustomerId differs, ignoring case, from any existing
		/// non-blank CustomerId. It also rejects one whose product name matches an existing license
		/// but whose version differs: with "Core" v3 stored, adding "core" v4 throws, while another
		/// "core" v3 is added as a duplicate.
		/// </summary>
		private void AddLicense(IProductLicense license)
		{
			if (license == null)
				throw new ArgumentNullException(nameof(license));
			if (_licenses == null)
				_licenses = new List<IProductLicense>();

			if (!string.IsNullOrWhiteSpace(license.CustomerId) && _licenses.Any(lic => !StringComparer.OrdinalIgnoreCase.Equals(license.CustomerId, lic.CustomerId) && !string.IsNullOrWhiteSpace(lic.CustomerId)))
				throw new InvalidOperationException($"Cannot add product license with different owner: {DebugString(_licenses)} -> {DebugString(new[] { license })}.");
			if (_licenses.Any(lic => StringComparer.OrdinalIgnoreCase.Equals(license.ProductName, lic.ProductName) && lic.LicenseVersion != license.LicenseVersion))
				throw new InvalidOperationException($"Cannot add product license with different license version: {DebugString(_licenses)} -> {DebugString(new[] { license })}.");

			_licenses.Add(license);
		}

		private static string InnerDebugString(IProductLicense license)
		{
			return $"{license.ProductName}v{license.LicenseVersion}:{license.LicenseType}";
		}

		/// <summary>
		/// A null list is rendered as a typed "null" marker so that exception messages stay
		/// readable.
		/// </summary>
		private static string DebugString(IEnumerable<IProductLicense> licenses)
		{
			if (licenses == null)
				return $@"({typeof(IProductLicense).FullName})null";

			return string.Join(",", licenses.Select(license => $@"({license.GetType().FullName})[{InnerDebugString(license)}]"));
		}

		/// <summary>
		/// Works as the callback for RegistrySettings.ReadModuleSettingKey and fills the properties
		/// from the opened key.
		/// </summary>
		private void AssignFromRegistry(RegistryKey key)
		{
			try
			{
				Version version;
				// Newer value names take precedence and the legacy names are read only when the
				// newer value is absent or not a string.
				var buildNumber = key.GetValue("AssmFileVersion") as string ?? key.GetValue("BuildNumber") as string;
				if (Version.TryParse(buildNumber, out version))
					AssmFileVersion = version;

				var assemblyVersion = key.GetValue("AssemblyVersion") as string ?? key.GetValue("Version") as string;
				if (Version.TryParse(assemblyVersion, out version))
					AssemblyVersion = version;

				// Only round-trip ("O") timestamps are accepted, and their DateTimeKind is kept;
				// any other or missing value resets the stamp to UTC DateTime.MinValue.
				if (DateTime.TryParseExact(key.GetValue("BuildTimeStamp") as string, @"O", CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault | DateTimeStyles.RoundtripKind, out var buildDateTime))
					BuildTimeStamp = buildDateTime;
				else
					BuildTimeStamp = DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);
			}
			catch (Exception ex)
			{
				// Properties assigned before the failure keep their new values.
				log.ErrorFormat("Failed to load registry info for '{0}'. {1}", this, ex);
			}
		}

		/// <summary>
		/// Tries candidate registry keys in a fixed order and stops at the first one that
		/// ReadModuleSettingKey reports as read.
		/// </summary>
		private void ReloadRegistryInfo()
		{
			try
			{
				var keys = new List<string>(3);
				var license = License;
				var module = Module;

				var strcmp = StringComparer.OrdinalIgnoreCase;
				// Matches a legacy entry by license product name, or else by the module's license
				// name or product tag, all compared ignoring case.
				var moduleInfo = LegacyModuleInformation.Items.FirstOrDefault(item => license != null && strcmp.Equals(license.ProductName, item.LicenseName) || module != null && (strcmp.Equals(module.LicenseName, item.LicenseName) || strcmp.Equals(module.ProductTag, item.ProductName)));
				if (moduleInfo != null)
					keys.Add(moduleInfo.RegistryKey);

				// Key order is the legacy key, then the license product name, then the module
				// license name (used only without a license), then the module product tag.
				if (license != null)
					keys.Add(license.ProductName);
				if (module != null)
				{
					if (license == null)
						keys.Add(module.LicenseName);
					keys.Add(module.ProductTag);
				}
				foreach (var key in keys)
				{
					try
					{
						// A failure on one key is logged as a warning and the next key is tried.
						if (RegistrySettings.ReadModuleSettingKey(key, AssignFromRegistry))
						{
							log.DebugFormat("Exteded registry info for '{0}' read from '{1}'", this, key);
							return;
						}
					}
					catch (Exception ex)
					{
						log.WarnFormat("Error reading registry info for '{0}' @ '{1}'. {2}", this, key, ex);
					}
				}
				log.DebugFormat("Cannot read registry info for '{0}'.", this);
			}
			catch (Exception ex)
			{
				log.ErrorFormat("Failed to read registry info for '{0}'. {1}", this, ex);
			}
		}

		/// <summary>
		/// Version and timestamp data are copied only from licensed product descriptions, while
		/// features and element limits are appended from any description.
		/// </summary>
		private void InternalAssignProduct(IProductInfo productInfo)
		{
			if (productInfo == null)
				return;

			if (productInfo is ILicensedProductInfo licensedInfo)
			{
				AssmFileVersion = licensedInfo.AssmFileVersion;
				AssemblyVersion = licensedInfo.AssemblyVersion;
				BuildTimeStamp = licensedInfo.BuildTimeStamp;
			}
			EnabledFeatures.AddRange(productInfo.EnabledFeatures);
			foreach (var element in productInfo.ElementLimits)
				ElementLimits.Add(element.Key, element.Value);
		}

		// ReSharper disable once UnusedMember.Global
		[Obsolete("should be changed to IEnumerable<IProductLicense>", true)]
		private LicensedProductInfo(IProductLicense license)
		{
			_licenses = new List<IProductLicense>{license};
			ReloadRegistryInfo();
		}

		// ReSharper disable once MemberCanBePrivate.Global
		// ReSharper disable once UnusedMember.Global
		[Obsolete("should be changed to IEnumerable<IProductLicense>", true)]
		public LicensedProductInfo(IProductLicense license, ModuleInfo moduleInfo, IProductInfo productInfo)
			: this(license, moduleInfo)
		{
			InternalAssignProduct(productInfo);
		}

		// ReSharper disable once UnusedMember.Global
		[Obsolete("should be changed to IEnumerable<IProductLicense>", true)]
		public LicensedProductInfo(IProductLicense license, ModuleInfo moduleInfo)
			: this(license)
		{
			if (moduleInfo == null)
				throw new ArgumentNullException(nameof(moduleInfo));

			Module = moduleInfo;
		}

		/// <summary>
		/// Takes the licenses and module from the licensed product, then copies its features and
		/// limits when it also implements IProductInfo.
		/// </summary>
		public LicensedProductInfo(ILicensedProduct licensedProduct)
			: this(licensedProduct.Licenses, licensedProduct.Module)
		{
			InternalAssignProduct(licensedProduct as IProductInfo);
		}

		private LicensedProductInfo(IEnumerable<IProductLicense> licenses)
		{
			// Copies the incoming sequence, so later changes to the caller's collection do not
			// affect this list.
			_licenses = new List<IProductLicense>(licenses);
			ReloadRegistryInfo();
		}

		public LicensedProductInfo(IEnumerable<IProductLicense> licenses, ModuleInfo moduleInfo, IProductInfo productInfo)
			: this(licenses, moduleInfo)
		{
			InternalAssignProduct(productInfo);
		}

		public LicensedProductInfo(IEnumerable<IProductLicense> licenses, ModuleInfo moduleInfo)
			: this(licenses)
		{
			if (moduleInfo == null)
				throw new ArgumentNullException(nameof(moduleInfo));

			Module = moduleInfo;
		}

		/// <summary>
		/// Replaces the list in place, and each license goes through the owner and version checks
		/// against those already added from the array.
		/// </summary>
		public void UpdateLicenses(IProductLicense[] licenses)
		{
			if (licenses == null)
				throw new ArgumentNullException(nameof(licenses));

			_licenses.Clear();
			foreach (var license in licenses)
				AddLicense(license);
		}

		/// <summary>
		/// Describes the object by its primary license, falling back to the module and then to
		/// "empty".
		/// </summary>
		public override string ToString()
		{
			var license = License;
			if (license != null)
				return $@"({GetType().Name})[{InnerDebugString(license)}]";
			var module = Module;
			if (module != null)
				return $@"({GetType().Name})[{module.ProductTag}/{module.LicenseName}v{module.LicenseVersion}]";
			return $@"({GetType().Name})empty";
		}
	}
}
