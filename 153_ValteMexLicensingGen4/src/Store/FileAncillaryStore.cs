/*
 * Exposes store-wide settings such as the tamper date, check frequency, store hash, encryption
 * details and contact data, all kept in one protected settings file. Each getter loads the file
 * and each setter loads, changes one field and saves, so there is no in-memory state and Load,
 * Save and IsDirty have nothing to do. Per-serial data is handed out through GetContainer, and the
 * two SelfDestruct methods remove the file or zero the evaluation counters.
 */
using System;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Store
{
	internal class FileAncillaryStore : IAncillaryStore
	{
		public FileAncillaryStore() : this(new FileAncillaryStorePersistence())
		{ }

		public FileAncillaryStore(IFileAncillaryStorePersistence persistence)
		{
			_persistence = persistence ?? throw new ArgumentNullException(nameof(persistence));
		}

		public bool Load()
		{
			return true; // there's nothing to preload
		}

		public bool Save()
		{
			return true; // there's nothing to store explicitly here
		}

		public bool Exists()
		{
			return _persistence.Exists();
		}

		public bool IsDirty { get { return false; } }

		public DateTime? EarliestTamerDate
		{
			get { return LoadSettings().EarliestTamperDate; }
			set
			{
				var settings = LoadSettings();
				settings.EarliestTamperDate = value;
				SaveSettings(settings);
			}
		}

		public int? LicenseCheckFrequency
		{
			get
			{
				// Zero or negative stored values read back as null, just like a missing value.
				int? value = LoadSettings().LicenseCheckFrequency;
				if (!value.HasValue)
					return value;

				return value.Value > 0 ? value : null;
			}
			set
			{
				var settings = LoadSettings();
				// Only values of 1 or more are stored; 0 or -5 are saved as null and 5 is saved as
				// 5.
				settings.LicenseCheckFrequency = value.HasValue && value.Value >= 1 ? value : null;
				SaveSettings(settings);
			}
		}

		public DateTime? LastAccessMarker
		{
			get { return LoadSettings().LastAccessMarker; }
			set
			{
				var settings = LoadSettings();
				settings.LastAccessMarker = value;
				SaveSettings(settings);
			}
		}

		public byte[] StoreHash
		{
			get { return LoadSettings().StoreHash; }
			set
			{
				var settings = LoadSettings();
				settings.StoreHash = value;
				SaveSettings(settings);
			}
		}

		public string DefaultSymmetricAlgorithm
		{
			get { return LoadSettings().DefaultSymmetricAlgorithm; }
			set
			{
				var settings = LoadSettings();
				settings.DefaultSymmetricAlgorithm = value;
				SaveSettings(settings);
			}
		}

		public AncillaryEncData SymmetricDetails
		{
			get
			{
				var details = LoadSettings().SymmetricDetails;
				// Algorithm always comes from DefaultSymmetricAlgorithm, which reloads the file,
				// so any algorithm stored inside SymmetricDetails is ignored when read.
				details.Algorithm = DefaultSymmetricAlgorithm;
				if (string.IsNullOrEmpty(details.Algorithm))
				{
					details.Algorithm = "http://www.w3.org/2001/04/xmlenc#aes256-cbc"; // AES 256
				}
				return details;
			}
			set
			{
				if (value == null) throw new ArgumentNullException(nameof(value));
				if (value.Key == null) throw new ArgumentNullException("value.Key");
				if (value.InitVector == null) throw new ArgumentNullException("value.InitVector");
				if (value.Algorithm == null) throw new ArgumentNullException("value.Algorithm");
				var settings = LoadSettings();
				settings.SymmetricDetails = value;
				SaveSettings(settings);
				// This must come after the save, because it reloads and saves the file itself; run
				// before the save, the older copy in settings would overwrite the new default.
				DefaultSymmetricAlgorithm = value.Algorithm;
			}
		}

		public bool? OnlineCheckingDisabled
		{
			get { return LoadSettings().OnlineCheckingDisabled; }
			set
			{
				var settings = LoadSettings();
				settings.OnlineCheckingDisabled = value;
				SaveSettings(settings);
			}
		}

		public DateTime? LastContactInfoDate
		{
			get { return LoadSettings().LastContactInfoDate; }
		}

		public UserDetailsData LastContactDetails
		{
			get { return LoadSettings().LastContactDetails; }
			set
			{
				if (value == null) return;
				var settings = LoadSettings();
				settings.LastContactDetails = value;
				// The timestamp is taken in UTC each time contact details are saved; this is the
				// only place in this class that sets LastContactInfoDate.
				settings.LastContactInfoDate = DateTime.Now.AllowTests().ToUniversalTime();
				SaveSettings(settings);
			}
		}

		public string MasterCustomerId
		{
			get { return LoadSettings().MasterCustomerId; }
			set
			{
				var settings = LoadSettings();
				settings.MasterCustomerId = value;
				SaveSettings(settings);
			}
		}

		public IAncillaryContainerDetails GetContainer(LicenseContainerReference reference)
		{
			// A null reference gives a null serial, and the container constructor then throws
			// ArgumentNullException.
			string serial = reference?.AsString();
			var container = new FileAncillaryContainerDetails(_persistence, serial);
			return container;
		}
		public void SelfDestruct()
		{
			_persistence.Delete();
		}
		public void SelfDestructEvals()
		{
			// reset trassients
			var keys = new[] { ((byte)LicenseType.Evaluation).ToString(), ((byte)LicenseType.Transient).ToString() };
			var settings = LoadSettings();
			foreach (var licence in settings.Licenses)
			{
				// The entry with this key is compared case-insensitively and left unchanged.
				if (licence.Key.Equals("InprocServer32", StringComparison.OrdinalIgnoreCase))
				{
					// skip this one
					continue;
				}

				foreach (var key in keys)
				{
					// Counters are zeroed only where they already exist; no new keys are added.
					if (licence.Value.DaysRemaining.ContainsKey(key))
						licence.Value.DaysRemaining[key] = 0;
				}
			}

			SaveSettings(settings);
		}
		public bool ValidateStorage()
		{
			return _persistence.Exists();
		}

		private FileAncillaryStoreSettings LoadSettings()
		{
			return _persistence.LoadSettings();
		}
		private void SaveSettings(FileAncillaryStoreSettings settings)
		{
			_persistence.SaveSettings(settings);
		}

		private readonly IFileAncillaryStorePersistence _persistence;
	}
}
