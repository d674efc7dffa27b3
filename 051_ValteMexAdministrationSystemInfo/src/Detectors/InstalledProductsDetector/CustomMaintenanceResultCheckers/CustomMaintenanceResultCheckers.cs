/*
 * Provides an SRM-specific maintenance check. When the product model matches the SRM id, it reads
 * an encrypted maintenance value from registry settings, decrypts it with the settings key, parses
 * it with a fixed format and compares it to the product release date. A date on or after the
 * release date yields one Ok result, and an earlier date yields one NoUpgradeAvailable result.
 * Both results carry a placeholder license holding only the product id. A null return leaves the
 * decision to the caller's standard license check, which happens for other products or when no
 * stored value exists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector.SrmHelpers;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector.CustomMaintenanceResultCheckers
{
	/// <summary>
	/// Placeholder license attached to the registry-based results; only ProductName carries data,
	/// set from the product model id.
	/// </summary>
	internal class FakeLicenseDetail : ILicenseDetail
	{
		public FakeLicenseDetail(string productName)
		{
			ProductName = productName;
		}

		public string ProductName { get; }

		/// <summary>
		/// Returns null for every name, so no value lookup on this license ever finds anything.
		/// </summary>
		public ulong? GetValue(string name)
		{
			return null;
		}

		public string GetString(string name)
		{
			return null;
		}

		public bool IsExpired => false;

		public bool IsTempKey => false;

		public bool IsReleaseCandidate => false;
		/// <summary>
		/// Reports Evaluation type, zero numbers, empty strings and DateTime.MinValue dates.
		/// </summary>
		public LicenseType LicenseType => LicenseType.Evaluation;
		public int LicenseVersion => 0;
		public string DisplayName => string.Empty;
		public string ActivationKey => string.Empty;
		public uint LicenseFamilyId => 0;
		public DateTime Expiration => DateTime.MinValue;
		public DateTime OriginalExpiration => DateTime.MinValue;
		public DateTime MaintenanceExpiration => DateTime.MinValue;
		public int ExpirationDaysLeft => 0;
		public string CustomerId => string.Empty;
		public string Thumbprint => string.Empty;
		public ulong? PrimaryQuantity => null;

		/// <summary>
		/// Each read builds a new empty collection instead of returning a shared instance.
		/// </summary>
		public ReadOnlyCollection<LicenseFeature> Features => new ReadOnlyCollection<LicenseFeature>(new List<LicenseFeature>());

		public ReadOnlyCollection<LicenseString> Strings => new ReadOnlyCollection<LicenseString>(new List<LicenseString>());
	}

	public class SrmCustomMaintenanceResultChecker : ICustomMaintenanceResultChecker
	{
		private readonly ISrmRegistrySettings registrySettings;
		private readonly ISrmEncryptionHelper encryptionHelper;
		private readonly ILogger logger;

		public string ProductId => "SRM";

		/// <summary>
		/// Only the logger factory is null-checked here; the logger it returns is created for this
		/// concrete type.
		/// </summary>
		public SrmCustomMaintenanceResultChecker(ISrmRegistrySettings registrySettings, ISrmEncryptionHelper encryptionHelper, Func<Type, ILogger> loggerFactory)
		{
			Require.NotNull(loggerFactory, nameof(loggerFactory));
			this.registrySettings = registrySettings;
			this.encryptionHelper = encryptionHelper;
			logger = loggerFactory(GetType());
		}

		public IEnumerable<MaintCheckResult> GetCustomMaintenanceResultsOrNull(ProductModel productModel)
		{
			Require.NotNull(productModel, nameof(productModel));

			// Any non-SRM product returns null before the registry is read.
			if (!productModel.IsEqual(ProductId))
			{
				return null;
			}

			string encryptedMaintenanceDate = registrySettings.GetMaintenance();

			// A null or empty stored value means integration mode is off, so null is returned and
			// the standard check applies.
			if (string.IsNullOrEmpty(encryptedMaintenanceDate))
			{
				logger.Info("SRM registry key with maintenance date has not been found. Falling back to standard license check.");
				return null;
			}

			logger.Info("SRM registry key with maintenance date has been found. Checking SRM license in integration mode.");

			var decryptedMaintenanceDate = encryptionHelper.DecryptDpApi(encryptedMaintenanceDate, registrySettings.EncryptionKey);

			logger.InfoFormat($"SRM Maintenance Date from registry: {decryptedMaintenanceDate}");

			// ParseExact throws FormatException when the decrypted text does not match the format,
			// and nothing here catches it, so the exception reaches the caller.
			DateTime convertedMaintenanceDate = DateTime.ParseExact(decryptedMaintenanceDate, SrmConstants.StmMaintenanceDateTimeFormat, CultureInfo.InvariantCulture);

			logger.InfoFormat($"Converted SRM Maintenance Date: {convertedMaintenanceDate}");
			logger.InfoFormat($"Product Release Date: {productModel.ReleaseDate}");

			// The comparison is inclusive: a maintenance date equal to the release date allows the
			// upgrade, while one a day earlier yields NoUpgradeAvailable.
			if (convertedMaintenanceDate >= productModel.ReleaseDate)
			{
				logger.Info("SRM upgrade is allowed based on maintenance date from registry.");
				return CreateOkMaintCheckResult(productModel);
			}

			logger.Info("SRM upgrade is NOT allowed based on maintenance date from registry.");
			return CreateFailedMaintCheckResult(productModel);
		}

		/// <summary>
		/// Returns a one-element array with the product version and a placeholder license.
		/// </summary>
		private IEnumerable<MaintCheckResult> CreateOkMaintCheckResult(ProductModel productModel)
		{
			return new[]
			{
				new MaintCheckResult
				{
					Status = MaintCheckState.Ok,
					ProductVersion = productModel.Version,
					License = new FakeLicenseDetail(productModel.Id)
				}
			};
		}

		/// <summary>
		/// Same shape as the Ok result, differing only in status.
		/// </summary>
		private IEnumerable<MaintCheckResult> CreateFailedMaintCheckResult(ProductModel productModel)
		{
			return new[]
			{
				new MaintCheckResult
				{
					Status = MaintCheckState.NoUpgradeAvailable,
					ProductVersion = productModel.Version,
					License = new FakeLicenseDetail(productModel.Id)
				}
			};
		}
	}
}
