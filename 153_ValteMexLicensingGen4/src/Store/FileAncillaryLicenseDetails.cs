/*
 * Keeps a days-remaining counter for one license type of one serial, stored under a value name
 * inside that serial's DaysRemaining dictionary. Each get or set reloads the settings document,
 * and each set saves the whole document.
 */
using System;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Store
{
	/// <summary>
	/// Gets and sets ancillary license settings
	/// </summary>
	internal class FileAncillaryLicenseDetails : IAncillaryLicenseDetails
	{
		public FileAncillaryLicenseDetails(IFileAncillaryStorePersistence persistence, string serialNumber, LicenseType type, string suffix = null)
		{
			_persistence = persistence ?? throw new ArgumentNullException(nameof(persistence));
			_serialNumber = serialNumber ?? throw new ArgumentNullException(nameof(serialNumber));
			_type = type;
			// The value name is the enum's numeric value as a decimal string, plus "-suffix" when
			// a suffix is given; a type with value 3 and suffix "Family12" maps to "3-Family12".
			_valueName = ((byte)_type).ToString();
			if (suffix != null)
				_valueName += "-" + suffix;
		}

		public int? DaysRemaining
		{
			// Yields null when there is no settings document; an absent value name makes the
			// dictionary indexer throw rather than return null.
			get { return GetLicenseSettings()?.DaysRemaining[_valueName]; }
			set
			{
				var settings = _persistence.LoadSettings();
				var license = settings.Licenses[_serialNumber];
				// Assigning null removes the counter entirely, which is different from storing 0.
				if (value == null)
				{
					license.DaysRemaining.Remove(_valueName);
				}
				else
				{
					license.DaysRemaining[_valueName] = value.Value;
				}

				_persistence.SaveSettings(settings);
			}
		}

		public void ForceExprire()
		{
			DaysRemaining = 0;
		}

		private FileAncillaryStoreLicenseSettings GetLicenseSettings()
		{
			var settings = _persistence.LoadSettings();
			return settings?.Licenses[_serialNumber];
		}

		private readonly IFileAncillaryStorePersistence _persistence;
		private readonly string _serialNumber;
		private readonly LicenseType _type;
		private readonly string _valueName;
	}
}
