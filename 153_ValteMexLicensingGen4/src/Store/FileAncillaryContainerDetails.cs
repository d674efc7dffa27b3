/*
 * Reads and writes the per-serial settings record in the file-backed ancillary store, and hands
 * out per-license-type day counters for that serial. Every property access loads the whole
 * settings document through the persistence layer; setters change the one record and save the
 * whole document back, so nothing is cached between calls.
 */
using System;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Store
{
	internal class FileAncillaryContainerDetails : IAncillaryContainerDetails
	{
		public FileAncillaryContainerDetails(IFileAncillaryStorePersistence persistence, string serialNumber)
		{
			_persistence = persistence ?? throw new ArgumentNullException(nameof(persistence));
			_serialNumber = serialNumber ?? throw new ArgumentNullException(nameof(serialNumber));
		}

		public DateTime? LastOnlineCheck
		{
			get { return GetLicenseSetting(s => s.LastOnlineCheck); }
			set { SetLicenseSetting(s => s.LastOnlineCheck = value); }
		}

		public Version ProductVersion
		{
			get { return GetLicenseSetting(s => s.ProductVersion); }
			set { SetLicenseSetting(s => s.ProductVersion = value); }
		}

		public DateTime? RtmDate
		{
			get { return GetLicenseSetting(s => s.RtmDate); }
			set { SetLicenseSetting(s => s.RtmDate = value); }
		}

		public int? LicenseTemplateId
		{
			get
			{
				int? value = GetLicenseSetting(s => s.LicenseTemplateId);
				// Stored values of zero or less read back as null: a stored 0 gives null and a
				// stored 7 gives 7. The setter stores whatever it is given.
				return value > 0 ? value : null;
			}
			set { SetLicenseSetting(s => s.LicenseTemplateId = value); }
		}

		public TelemetryLastKnownState? TelemetryState
		{
			get { return GetLicenseSetting(s => s.TelemetryState); }
			set { SetLicenseSetting(s => s.TelemetryState = value); }
		}

		/// <summary>
		/// Zeroes the unsuffixed evaluation counter for this serial and always reports success.
		/// </summary>
		public bool ExpireEvals()
		{
			var license = new FileAncillaryLicenseDetails(_persistence, _serialNumber, LicenseType.Evaluation);
			license.DaysRemaining = 0;

			return true;
		}

		public IAncillaryLicenseDetails GetLicense(ILicense details)
		{
			// Temporary keys get their own counter through the thumbprint suffix, but a custom
			// license with a positive family id uses "Family" plus the id instead; family 12 gives
			// the suffix "Family12".
			string suffix = details.IsTempKey() ? details.Thumbprint : null;
			if (details.LicenseType == LicenseType.Custom && details.LicenseFamilyId > 0)
			{
				suffix = "Family" + details.LicenseFamilyId;
			}
			IAncillaryLicenseDetails license = new FileAncillaryLicenseDetails(_persistence, _serialNumber, details.LicenseType, suffix);
			return license;
		}

		private TProperty GetLicenseSetting<TProperty>(Func<FileAncillaryStoreLicenseSettings, TProperty> selector)
		{
			var settings = _persistence.LoadSettings();
			// A null settings document gives the default value, but the serial must already be a
			// key in Licenses, because the dictionary indexer throws on a missing key.
			var license = settings?.Licenses[_serialNumber];
			if (license != null)
				return selector(license);

			return default(TProperty);
		}
		private void SetLicenseSetting(Action<FileAncillaryStoreLicenseSettings> updater)
		{
			var settings = _persistence.LoadSettings();
			if (settings == null) return;

			// Nothing is saved when there is no document or no record, so a setter cannot create a
			// record for a new serial.
			var license = settings?.Licenses[_serialNumber];
			if (license == null) return;

			updater(license);
			_persistence.SaveSettings(settings);
		}

		private readonly IFileAncillaryStorePersistence _persistence;
		private readonly string _serialNumber;
	}
}
