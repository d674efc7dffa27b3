/*
 * Keeps licenses for products on this machine and checks them against stored serial numbers,
 * signatures and clock data. Licenses are read as signed byte blobs from the DAL, deserialized by
 * the formatter and checked by the validator. Their expiry is then reconciled with a
 * remaining-days count in the registry and a record of the earliest detected clock rollback.
 * Storing a license runs the same checks, then finds any existing license it replaces before
 * writing through the DAL and updating the registry count. Reads never create serial-number
 * containers; a container is made when storing, or through GetOrCreateSerialNumber, before
 * retrieval can succeed. The store's exception types come last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Principal;
using System.Windows.Forms;

using ValteMex.Licensing.Framework.Diagnostic;
using ValteMex.Licensing.Framework.Interfaces;

namespace ValteMex.Licensing.Framework.Store
{
	class LicenseStore : ILicenseStore
	{
		/// <summary>
		/// The three collaborators are required by the constructor and never reassigned, so every
		/// method can use them without null checks.
		/// </summary>
		readonly ILicenseStoreDAL dal;
		readonly ILicenseValidator validator;
		readonly ILicenseBinaryFormatter licenseFormatter;

		public LicenseStore(ILicenseBinaryFormatter licenseFormatter, ILicenseStoreDAL dal,
			ILicenseValidator licenseValidator)
		{
			if (licenseFormatter == null)
			{
				throw new ArgumentNullException("licenseFormatter");
			}
			if (dal == null)
			{
				throw new ArgumentNullException("dal");
			}
			if (licenseValidator == null)
			{
				throw new ArgumentNullException("licenseValidator");
			}

			this.licenseFormatter = licenseFormatter;
			this.dal = dal;
			validator = licenseValidator;

			// Subtracting now from the store creation date gives a positive day count only when
			// that date lies ahead of the clock; at 90 or more such days, all evaluations are
			// disabled in the registry.
			if (dal.GetCreationDate().Subtract(DateTime.Now).Days >= 90)
			{
				RegistryUtil.DisableAllEvals();
			}
		}

		public long GetInternalStateHint()
		{
			return dal.GetInternalStateHint();
		}

		public SortedList<DateTime, ILicense> RetrieveLicenses(string appName, LicenseType type)
		{
			if (appName == null)
			{
				throw new ArgumentNullException("appName");
			}

			// A version of -1 means any version, and it also turns off the not-found error in
			// RetrieveLicensesInternal.
			return RetrieveLicensesInternal(appName, -1, type);
		}

		public SortedList<DateTime, ILicense> RetrieveLicenses(string appName, int licenseVersion, LicenseType type)
		{
			if (appName == null)
			{
				throw new ArgumentNullException("appName");
			}

			return RetrieveLicensesInternal(appName, licenseVersion, type);
		}

		SortedList<DateTime, ILicense> RetrieveLicensesInternal(string appName, int licenseVersion, LicenseType type)
		{
			// Licenses are keyed by install date and ordered by MostRecentLicenseComparer.
			SortedList<DateTime, ILicense> licenses = new SortedList<DateTime, ILicense>(new MostRecentLicenseComparer());

			if (String.IsNullOrEmpty(appName))
			{
				throw new ArgumentNullException("appName");
			}

			if (type != LicenseType.Commercial && type != LicenseType.Evaluation &&
				type != LicenseType.EvalExtension && type != LicenseType.FreeTool)
			{
				Logger.Log.Error("Unknown license type");
				throw new UnknownLicenseTypeException();
			}

			Logger.Log.DebugFormat("Retrieving license data for license {0}:{1} {2} from DAL", appName, licenseVersion, type);
			SortedList<DateTime, byte[]> store = dal.RetrieveLicenseData(appName, licenseVersion, type);

			// Nothing found in the store
			if (store == null || store.Count == 0)
			{
				Logger.Log.Debug("License Data list is empty.");

				// An empty result is an error only when a specific version was asked for; with -1,
				// an empty list reaches the loop and an empty result is returned.
				if (licenseVersion != -1)
				{
					throw new LicenseStoreException(string.Format("No licenses were found for {0}:{1}", appName,
						licenseVersion));
				}
			}

			//to avoid "attempt  to  modify  the  object  while  iterating  over  it"  error
			foreach  (DateTime  storeInstallDate  in  store.Keys)  
            {
                // The key is copied so that it can be replaced by the DAL install date for older
                // file format revisions.
                DateTime  installDate  =  storeInstallDate;
				byte[] data = store[installDate];

				try
				{
					if (data == null)
					{
						Logger.Log.Warn("Retrieve license data object was null");
						continue;
					}

					Logger.Log.Verbose("Deserialize license data");
					ILicense license = licenseFormatter.Deserialize(data);
					Logger.Log.DebugFormat("Retrieved license {0}:{1} {2}", license.ProductName, license.LicenseVersion,
						license.LicenseType);

					Logger.Log.Verbose("Getting serial number");
					// createIfNotFound is false, so a missing container throws
					// LicenseContainerNotFoundException, a LicenseStoreException, and the catch
					// below skips only this entry.
					byte[] serialNumber = GetOrCreateSerialNumber(appName, license.LicenseVersion, false);
					// The signature is taken as the blob's trailing bytes; for a 300-byte blob
					// with a 128-byte signature, the first 172 bytes are the signed data passed to
					// the validator.
					byte[] licenseData = new byte[data.Length - license.LicenseSignature.Length];
					Array.Copy(data, licenseData, licenseData.Length);

					if (!validator.IsLicenseValid(licenseData, license.LicenseSignature, license.NodeLockInformation, serialNumber, license.LicenseType, license.FileFormatRevision))
					{
						throw new LicenseStoreException();
					}

					Logger.Log.Verbose("Get license install date");
					// Revisions 0 and 1 take their install date from the DAL rather than from the
					// store key, and that date becomes the key used below.
					if (license.FileFormatRevision < 2)
					{
						installDate = dal.GetLicenseInstallDate(appName, license.LicenseVersion, type);
					}

					DateTime expireDate;
					if (license.ExpirationDate == ExpirationDateType.Timed)
					{
						// A timed license expires a fixed number of days after installation, e.g.
						// install date plus 30 days.
						expireDate = installDate.Add(TimeSpan.FromDays(license.ExpirationDateInDays));
					}
					else
					{
						expireDate = license.AbsoluteExpirationDate;
						if (license.AbsoluteExpirationDate == DateTime.MaxValue)
						{
							// An explicit date of DateTime.MaxValue is recorded as 65535 remaining
							// days.
							license.ExpirationDateInDays = ushort.MaxValue;
						}
					}
					
					// Only explicit licenses with a MaxValue expiry skip the tamper and registry
					// check; every other license may have its dates rewritten by it.
					if (license.ExpirationDate != ExpirationDateType.Explicit || license.AbsoluteExpirationDate != DateTime.MaxValue)
					{
						ValidateDateTampering(ref license, installDate, expireDate, serialNumber);
					}

					// SortedList.Add throws ArgumentException when the comparer finds the key
					// already present, and the catch below handles only LicenseStoreException.
					licenses.Add(installDate, license);
				}
				catch (LicenseStoreException ex)
				{
					Logger.Log.Error("License store exception", ex);
				}
			}

			return licenses;
		}

		public List<SortedList<DateTime, ILicense>> RetrieveLicenses()
		{
			// This runs the same per-entry steps as RetrieveLicensesInternal for every family the
			// DAL returns, producing one sorted list per family. It uses each license's own
			// product name and type in place of caller arguments.
			Logger.Log.Debug("Retrieving all licenses");

			List<SortedList<DateTime, ILicense>> licenses = new List<SortedList<DateTime, ILicense>>();
			List<SortedList<DateTime, byte[]>> store = dal.RetrieveLicenses();

			foreach (SortedList<DateTime, byte[]> licenseFamily in store)
			{
				SortedList<DateTime, ILicense> retrievedLicenses = new SortedList<DateTime, ILicense>(new MostRecentLicenseComparer());

				foreach (DateTime storeInstallDate in licenseFamily.Keys)
				{
                    DateTime installDate = storeInstallDate;

					byte[] data = licenseFamily[installDate];

					try
					{
						if (data == null)
						{
							Logger.Log.Warn("Retrieve license data object was null");
							continue;
						}

						Logger.Log.Verbose("Deserialize license data");
						ILicense license = licenseFormatter.Deserialize(data);
						Logger.Log.DebugFormat("Retrieved license {0}:{1} {2}", license.ProductName, license.LicenseVersion,
							license.LicenseType);

						Logger.Log.Verbose("Getting serial number");
						byte[] serialNumber = GetOrCreateSerialNumber(license.ProductName, license.LicenseVersion, false);
						Logger.Log.Verbose("Serial number obtained");
						byte[] licenseData = new byte[data.Length - license.LicenseSignature.Length];
						Array.Copy(data, licenseData, licenseData.Length);

						if (!validator.IsLicenseValid(licenseData, license.LicenseSignature, license.NodeLockInformation, serialNumber, license.LicenseType, license.FileFormatRevision))
						{
							throw new LicenseStoreException();
						}

						Logger.Log.Verbose("Get license install date");
						if (license.FileFormatRevision < 2)
						{
							installDate = dal.GetLicenseInstallDate(license.ProductName, license.LicenseVersion, license.LicenseType);
						}

						DateTime expireDate;
						if (license.ExpirationDate == ExpirationDateType.Timed)
						{
							expireDate = installDate.Add(TimeSpan.FromDays(license.ExpirationDateInDays));
						}
						else
						{
							expireDate = license.AbsoluteExpirationDate;
							if (license.AbsoluteExpirationDate == DateTime.MaxValue)
							{
								license.ExpirationDateInDays = ushort.MaxValue;
							}
						}
						
						if (license.ExpirationDate != ExpirationDateType.Explicit || license.AbsoluteExpirationDate != DateTime.MaxValue)
						{
							ValidateDateTampering(ref license, installDate, expireDate, serialNumber);
						}

						retrievedLicenses.Add(installDate, license);
					}
					catch (LicenseStoreException ex)
					{
						Logger.Log.Error("License store exception", ex);
					}
				}

				// A family whose entries all fail still adds an empty list, so the result has one
				// list per family the DAL returned.
				licenses.Add(retrievedLicenses);
			}

			return licenses;
		}

        /// <summary>
        /// Two limits are combined here: remaining days kept in the registry under the Base64
        /// serial and the type, and days left until the claimed expiry after correcting for clock
        /// rollback. The smaller limit is written back, and license is rewritten through ref.
        /// </summary>
        private void ValidateDateTampering(ref ILicense license, DateTime licenseInstallDate, DateTime claimedExpireDate, byte[] serialNumber)
		{
			int licenseStatus;

			Logger.Log.DebugFormat("Retrieving remaining days for license {0}:{1} {2}", license.ProductName,
				license.LicenseVersion, license.LicenseType);
			licenseStatus = RegistryUtil.GetLicenseStatus(Convert.ToBase64String(serialNumber), license.LicenseType);
			Logger.Log.DebugFormat("Remaining days= {0}", licenseStatus);
			//If license expired based on registry store we can expire license
			if (licenseStatus <= 0)
			{
				license.AbsoluteExpirationDate = DateTime.MinValue;
				license.ExpirationDateInDays = 0;
				return;
			}

			DateTime nowDateTime = DateTime.Now;
			DateTime lastAccessTime = dal.GetLastAccessDate();
			DateTime creationTime = dal.GetCreationDate();
			DateTime earliestTamperDate = RegistryUtil.GetEarliestTamperDate();
			int minimalExpDate;

			//date tampering?
			if (lastAccessTime < creationTime)
			{
				// The earliest rollback point seen is kept in the registry, so the correction can
				// only grow over later calls.
				if (lastAccessTime < earliestTamperDate)
				{
				    earliestTamperDate = lastAccessTime;
					RegistryUtil.SetEarliestTamperDate(earliestTamperDate);
				}
				// Example: creation day 100, last access day 90 and a stored MaxValue make the
				// shift 10 days; a claimed expiry of day 130 becomes day 120, and at day 95
				// dayDiff is 25 days.
				TimeSpan diff = creationTime.Subtract(earliestTamperDate);
				DateTime claimedExpireDateCorrected = claimedExpireDate.Subtract(diff);
				TimeSpan dayDiff = claimedExpireDateCorrected.Subtract(nowDateTime);
				minimalExpDate = dayDiff.Days;
				TimeSpan remainder = dayDiff.Subtract(TimeSpan.FromDays(minimalExpDate));
				// TimeSpan.Days truncates, so any leftover seconds round the count up: 2 days 3
				// hours counts as 3 days.
				if (remainder.TotalSeconds > 0)
				{
					minimalExpDate++;
				}
				// The license receives the corrected date and count before the cap below, so the
				// cap affects only the value written to the registry.
				license.AbsoluteExpirationDate = claimedExpireDateCorrected;
				license.ExpirationDateInDays = (ushort)minimalExpDate;

				if (minimalExpDate > licenseStatus)
				{
					minimalExpDate = licenseStatus;
				}
			}
			else
			{
				// With no rollback seen, the stored earliest tamper date is reset to MaxValue.
				RegistryUtil.SetEarliestTamperDate(DateTime.MaxValue);
				TimeSpan dayDiff = claimedExpireDate.Subtract(nowDateTime);
				minimalExpDate = dayDiff.Days;
				if (dayDiff.Subtract(TimeSpan.FromDays(minimalExpDate)).TotalSeconds > 0)
				{
					minimalExpDate++;
				}
				// Here the cap is applied before the license is updated, so the expiry becomes now
				// plus at most the registry count.
				if (minimalExpDate > licenseStatus)
				{
					minimalExpDate = licenseStatus;
				}
				license.AbsoluteExpirationDate = DateTime.Now.AddDays(minimalExpDate);
				license.ExpirationDateInDays = (ushort)minimalExpDate;
			}

			// Negative counts would have wrapped in the ushort casts above (-3 becomes 65533), so
			// they are reset to 0 both here and in the registry.
			if (minimalExpDate < 0)
			{
				license.ExpirationDateInDays = 0;
				minimalExpDate = 0;
			}

			Logger.Log.Verbose("Setting license status");
			RegistryUtil.SetLicenseStatus(Convert.ToBase64String(serialNumber), license.LicenseType, minimalExpDate);
		}

		public void UpdateAdditionalLicenseData(string appName, int licenseVersion, AdditionalLicenseData additionalData)
		{
			if (string.IsNullOrEmpty(appName))
			{
				throw new ArgumentNullException("appName");
			}

			// Only the application name is checked; the version and data go to the DAL unchanged.
			dal.UpdateAdditionalLicenseData(appName, licenseVersion, additionalData);
		}

		public AdditionalLicenseData GetAdditionalLicenseData(string appName, int licenseVersion)
		{
			if (string.IsNullOrEmpty(appName))
			{
				throw new ArgumentNullException("appName");
			}

			return dal.GetAdditionalLicenseData(appName, licenseVersion);
		}

		public void StoreLicense(byte[] licenseBytes)
		{
			// No previous activation key means a cumulative license is always added as a new entry
			// rather than replacing one.
			StoreLicense(licenseBytes, null);
		}

		public void StoreLicense(ILicense license, string previousActivationKey)
		{
			if (license == null)
			{
				throw new ArgumentNullException("license");
			}

			byte[] buff = null;
			try
			{
				// Serializer errors are logged and rethrown unchanged before anything is stored.
				buff = licenseFormatter.Serialize(license);
			}
			catch (Exception ex)
			{
				Logger.Log.Error(ex.Message, ex);
				throw;
			}

			StoreLicense(buff, previousActivationKey);
		}

		public void StoreLicense(byte[] licenseBytes, string previousActivationKey)
		{
			if (licenseBytes == null)
			{
				throw new ArgumentNullException("licenseBytes");
			}
			
			// An empty blob cannot contain a signature, so it is rejected before deserialization.
			if (licenseBytes.Length == 0)
			{
				throw new LicenseStoreException();
			}

			Logger.Log.Debug("Storing license");

			ILicense license;
			try
			{
				Logger.Log.Debug("Deserialize license");
				license = licenseFormatter.Deserialize(licenseBytes);
			}
			catch (Exception ex)
			{
				Logger.Log.Error("Error during storing license", ex);
				throw;
			}

			bool isCumulativeLicense = Utility.IsCumulativeLicense(license);

			if (license.LicenseType != LicenseType.Commercial && license.LicenseType != LicenseType.Evaluation
				&& license.LicenseType != LicenseType.EvalExtension && license.LicenseType != LicenseType.FreeTool)
			{
				Logger.Log.Error("Unknows license type");
				throw new UnknownLicenseTypeException();
			}

			// Evaluation, extension and free-tool licenses get or create the container for their
			// product and version; commercial licenses must find a machine serial that matches
			// their node-lock data.
			bool tryStoreLicense = (license.LicenseType == LicenseType.Evaluation ||
									license.LicenseType == LicenseType.EvalExtension ||
									license.LicenseType == LicenseType.FreeTool);

			byte[] serialNumber;

			if (tryStoreLicense)
			{
				serialNumber = GetOrCreateSerialNumber(license.ProductName, license.LicenseVersion);
			}
			else
			{
				serialNumber = GetOrCreateSerialNumberWithLookup(license, licenseBytes);
			}

			Logger.Log.Debug("Check if license is valid");
			// As in retrieval, the trailing signature bytes are split off and the leading bytes
			// are checked against the signature and serial.
			byte[] licenseData = new byte[licenseBytes.Length - license.LicenseSignature.Length];
			Array.Copy(licenseBytes, licenseData, licenseData.Length);
			if (!validator.IsLicenseValid(licenseData, license.LicenseSignature, license.NodeLockInformation, serialNumber, license.LicenseType, license.FileFormatRevision))
			{
				// A failed check reports ErrorCode.Validity instead of the default
				// LicenseStoreError.
				throw new LicenseStoreException("", ErrorCode.Validity);
			}

			ILicense existingLicense = null;
			try
			{
				// A cumulative license with a previous key replaces the stored license holding
				// that activation key. A non-cumulative one replaces the license with the same
				// family id. A cumulative license without a key skips the lookup and is added as
				// new.
				if (isCumulativeLicense && !string.IsNullOrEmpty(previousActivationKey))
				{
					SortedList<DateTime, byte[]> store = dal.RetrieveLicenseData(license.ProductName, license.LicenseVersion,
						license.LicenseType);
					foreach (byte[] data in store.Values)
					{
						ILicense e = licenseFormatter.Deserialize(data);
						if (e.ActivationKey == previousActivationKey)
						{
							existingLicense = e;
							break;
						}
					}
				}
				else if (!isCumulativeLicense || !string.IsNullOrEmpty(previousActivationKey))
				{
					SortedList<DateTime, byte[]> store = dal.RetrieveLicenseData(license.ProductName, license.LicenseVersion,
						license.LicenseType);
					if ((store != null) && (store.Count != 0))
					{
						foreach (byte[] data in store.Values)
						{
							ILicense e = licenseFormatter.Deserialize(data);
							if (e.LicenseFamilyId == license.LicenseFamilyId)
							{
								existingLicense = e;
								break;
							}
						}
					}
				}
			}
			catch (LicenseStoreException exception)
			{
				// Any LicenseStoreException from the lookup is treated as no existing license; it
				// is logged only when its code is not LicenseNotFound.
				if (exception.ErrorCode != ErrorCode.LicenseNotFound)
				{
					Logger.Log.Error("Error on retrieving and deserializing data");
				}

				existingLicense = null;
			}

			// An existing non-commercial license that is not upgradable blocks storage: an
			// evaluation is kept and the new license is silently dropped, while any other type
			// throws.
			if (existingLicense != null && existingLicense.LicenseType != LicenseType.Commercial && !existingLicense.Upgradable)
			{
				if (existingLicense.LicenseType == LicenseType.Evaluation)
				{
					return;
				}
				string message = string.Format("License is not upgradable: {0} {1}", existingLicense.DisplayName, existingLicense.LicenseType);
				Logger.Log.Debug(message);
				throw new LicenseStoreException(message);
			}

			if (existingLicense != null)
			{
				// Past the previous check, an existing license here is commercial or upgradable;
				// the else branch therefore covers only a non-upgradable commercial license being
				// replaced by a non-commercial one.
				if (existingLicense.Upgradable || license.LicenseType == LicenseType.Commercial || license.LicenseType == LicenseType.VolumeCommercial)
				{
					if (isCumulativeLicense)
					{
						// A cumulative replacement removes the old container family found by
						// activation key and stores the new license under the next free family id.
						uint containerFamilyIdOfExistingLicense = dal.GetContainerFamilyId(existingLicense.ProductName, existingLicense.LicenseVersion, existingLicense.ActivationKey,
							existingLicense.LicenseFamilyId, licenseFormatter);
						dal.RemoveLicenseData(existingLicense.ProductName, existingLicense.LicenseVersion, existingLicense.LicenseType,
							containerFamilyIdOfExistingLicense);
						uint nextFamilyId = dal.GetContainerNextFamilyId(license.ProductName, license.LicenseVersion);
						dal.StoreLicenseData(license.ProductName, license.LicenseVersion, license.LicenseType, licenseBytes, nextFamilyId);
					}
					else
					{
						// A non-cumulative match shares the family id with the new license, so
						// that id is both removed and rewritten.
						dal.RemoveLicenseData(existingLicense.ProductName, existingLicense.LicenseVersion, existingLicense.LicenseType,
							license.LicenseFamilyId);
						dal.StoreLicenseData(license.ProductName, license.LicenseVersion, license.LicenseType, licenseBytes,
							license.LicenseFamilyId);
					}
					int daysLeft;
					// The registry count starts from days left to an explicit date (see
					// DetermineDaysLeft), or from the license's own day count for timed licenses.
					if (license.ExpirationDate == ExpirationDateType.Explicit)
					{
						daysLeft = DetermineDaysLeft(license.AbsoluteExpirationDate);
					}
					else
					{
						daysLeft = license.ExpirationDateInDays;
					}
					RegistryUtil.SetLicenseStatus(Convert.ToBase64String(serialNumber), license.LicenseType, daysLeft);
				}
				else
				{
					string message = string.Format("License is not upgradable: {0} {1}", existingLicense.DisplayName, existingLicense.LicenseType);
					Logger.Log.Debug(message);
					throw new LicenseStoreException(message);
				}
			}
			else
			{
				try
				{
					if (isCumulativeLicense)
					{
						uint nextFamilyId = dal.GetContainerNextFamilyId(license.ProductName, license.LicenseVersion);
						dal.StoreLicenseData(license.ProductName, license.LicenseVersion, license.LicenseType, licenseBytes, nextFamilyId);
					}
					else
					{
						dal.StoreLicenseData(license.ProductName, license.LicenseVersion, license.LicenseType, licenseBytes,
							license.LicenseFamilyId);
					}
					int daysLeft;
					if (license.ExpirationDate == ExpirationDateType.Explicit)
					{
						daysLeft = DetermineDaysLeft(license.AbsoluteExpirationDate);
					}
					else
					{
						daysLeft = license.ExpirationDateInDays;
					}
					RegistryUtil.SetLicenseStatus(Convert.ToBase64String(serialNumber), license.LicenseType, daysLeft);
				}
				catch
				{
					string message = string.Format("License is not upgradable: {0} {1}", license.DisplayName, license.LicenseType);
					Logger.Log.Debug(message);
					throw new LicenseStoreException(message);
				}
			}
		}

		public void StoreLicense(ILicense license)
		{
			if (license == null)
			{
				throw new ArgumentNullException("license");
			}

			byte[] buff;
			try
			{
				buff = licenseFormatter.Serialize(license);
			}
			catch (Exception ex)
			{
				Logger.Log.Error(ex.Message, ex);
				throw;
			}

			// The serialized blob goes through the full byte path with no previous activation key.
			StoreLicense(buff);
		}

		public void RemoveLicenseData(string appName, int licenseVersion, LicenseType type, uint licenseFamilyId)
		{
			RemoveLicenseData(appName, licenseVersion, type, licenseFamilyId, null);
		}

		public void RemoveLicenseData(string appName, int licenseVersion, LicenseType type, uint licenseFamilyId, string activationKey)
		{
			RemoveLicenseData(appName, licenseVersion, type, licenseFamilyId, activationKey, null);
		}

		public void RemoveLicenseData(string appName, int licenseVersion, LicenseType type, uint licenseFamilyId, string activationKey, string fingerPrint)
		{
			Logger.Log.Debug("Remove license data");

			// With an activation key, the container family id is resolved by the DAL from that
			// key, and a fingerprint if given, replacing the caller's id before removal.
			if (!string.IsNullOrEmpty(activationKey))
			{
				if (!string.IsNullOrEmpty(fingerPrint))
				{
					licenseFamilyId = dal.GetContainerFamilyId(appName, licenseVersion, activationKey, licenseFamilyId, licenseFormatter, fingerPrint);
				}
				else
				{
					licenseFamilyId = dal.GetContainerFamilyId(appName, licenseVersion, activationKey, licenseFamilyId, licenseFormatter);
				}
			}
			dal.RemoveLicenseData(appName, licenseVersion, type, licenseFamilyId);
		}

		public byte[] GetOrCreateSerialNumber(string appName, int licenseVersion)
		{
			return GetOrCreateSerialNumber(appName, licenseVersion, true);
		}

		/// <summary>
		/// The container for the product and version is looked up first. When it is missing and
		/// createIfNotFound is true, a new serial from the parameterless DAL call is used to create
		/// the container. Otherwise the not-found exception is rethrown.
		/// </summary>
		public byte[] GetOrCreateSerialNumber(string appName, int licenseVersion, bool createIfNotFound)
		{
			if (appName == null)
			{
				throw new ArgumentNullException("appName");
			}

			byte[] serialNumber;
			try
			{
				serialNumber = dal.GetSerialNumber(appName, licenseVersion);
			}
			catch (LicenseContainerNotFoundException e)
			{
				if (createIfNotFound)
				{					
					Logger.Log.DebugFormat("License cointaner for license {0}:{1} not found. Creating new one.", appName,
						licenseVersion);
					try
					{
						serialNumber = dal.GetSerialNumber();
						dal.CreateLicenseContainer(appName, licenseVersion, serialNumber);
					}
					catch(Exception ex)
					{
						Logger.Log.Error("Error creating serial number");
						// Failures while creating the container are wrapped with
						// ErrorCode.LicenseStoreError; other exceptions from the first lookup are
						// not caught.
						throw new LicenseStoreException("Error creating serial number.", ex, ErrorCode.LicenseStoreError);
					}
				}
				else
				{
					Logger.Log.Error("License cointaner not found", e);
					throw;
				}
			}

			return serialNumber;
		}

		public byte[] GetOrCreateSerialNumberWithLookup(ILicense license, byte[] licenseBytes)
		{
			if (license == null)
			{
				throw new ArgumentNullException("license");
			}

			if (licenseBytes == null)
			{
				throw new ArgumentNullException("licenseBytes");
			}

			byte[] serialNumber = null;
			byte[] licenseData = new byte[licenseBytes.Length - license.LicenseSignature.Length];
			Array.Copy(licenseBytes, licenseData, licenseData.Length);

			Logger.Log.Verbose("Get serial numbers");
			List<byte[]> serialNumbers =
			   dal.GetSerialNumbers();

			Logger.Log.Verbose("Validate serial number");
			// The first machine serial, in DAL order, whose node-lock check passes is used; later
			// matches are ignored.
			foreach (byte[] sn in serialNumbers)
			{
				if (NodeLock.ValidateNodeLockInfo(license.NodeLockInformation, sn, license.FileFormatRevision))
				{
					serialNumber = sn;
					break;
				}
			}

			if (serialNumber == null)
			{
				Logger.Log.Error("Serial number is possibly for another computer");
				throw new LicenseContainerNotFoundException("Serial number is possibly for another computer", ErrorCode.LicenseContainerNotFound);
			}

			// The matched serial is then written to the product's container, updating an existing
			// container or creating one when the lookup throws LicenseContainerNotFoundException.
			try
			{
				byte[] serialNumberOnFileSystem =
					dal.GetSerialNumber(license.ProductName, license.LicenseVersion);
				if (serialNumberOnFileSystem != serialNumber)
				{
					try
					{
						dal.UpdateLicenseContainer(license.ProductName, license.LicenseVersion, 
							serialNumber);
					}
					catch (Exception ex)
					{
						Logger.Log.Error("Error creating serial number");
						throw new LicenseStoreException("Error creating serial number.", ex, ErrorCode.LicenseStoreError);
					}
				}
			}
			catch (LicenseContainerNotFoundException)
			{
				try
				{
					dal.CreateLicenseContainer(license.ProductName, license.LicenseVersion, 
						serialNumber);
				}
				catch (Exception ex)
				{
					Logger.Log.Error("Error creating serial number");
					throw new LicenseStoreException("Error creating serial number.", ex, ErrorCode.LicenseStoreError);
				}
			}
			return serialNumber;
		}

		/// <summary>
		/// Days are rounded up and never negative: 2 days 1 second gives 3, exactly 3 days gives 3,
		/// and 5 hours in the past gives 0 because Days is 0 and the negative remainder adds
		/// nothing.
		/// </summary>
		public static int DetermineDaysLeft(DateTime expireDate)
		{
			DateTime now = DateTime.Now;

			TimeSpan diff = expireDate.Subtract(now);
			int days = diff.Days;
			if (days < 0)
			{
				return 0;
			}
			if (diff.Subtract(TimeSpan.FromDays(days)).TotalSeconds > 0)
			{
				days += 1;
			}
			return days;
		}

		internal void ResetForTesting(List<KeyValuePair<string, int>> products)
		{
			// The DAL is reset first, then a container is created for each product and version
			// pair, with a 100 ms pause before every pair after the first.
			dal.ResetForTesting();

			if (products != null)
			{
				int sleepFlag = 0;
				foreach (KeyValuePair<string, int> product in products)
				{
					if (sleepFlag++ != 0)
					{
						System.Threading.Thread.Sleep(100);
					}
					GetOrCreateSerialNumber(product.Key, product.Value);
				}
			}
		}

		/// <summary>
		/// The members from here on pass straight through to the DAL with no checks of their own.
		/// </summary>
		public bool CanWriteToLicenseStore()
		{
			return dal.CanWriteToLicenseStore();
		}

		public HttpProxyDetails GetHttpProxySettings()
		{
			return dal.GetHttpProxySettings();
		}

		public void SaveHttpProxySettings(HttpProxyDetails settings)
		{
			dal.StoreHttpProxySettings(settings);
		}

		public bool AcquireRightToSync(IProductLicense license, LicenseSyncParameters parameters, bool force)
		{
			return dal.AcquireRightToSync(license, parameters, force);
		}
	}

	[Serializable]
	class LicenseStoreException : ValteMexLicensingException
	{
		/// <summary>
		/// Constructors without an explicit code default ErrorCode to LicenseStoreError when the
		/// base left it 0; those taking a code keep the one given.
		/// </summary>
		public LicenseStoreException()
		{
			if (ErrorCode == 0)
			{
				ErrorCode = ErrorCode.LicenseStoreError;
			}
		}

		public LicenseStoreException(string message)
			: base(message)
		{
			if (ErrorCode == 0)
			{
				ErrorCode = ErrorCode.LicenseStoreError;
			}
		}
		public LicenseStoreException(string message, ErrorCode code)
			: base(message, code)
		{
		}
		public LicenseStoreException(string message, Exception innerException)
			: base(message, innerException)
		{
			if (ErrorCode == 0)
			{
				ErrorCode = ErrorCode.LicenseStoreError;
			}
		}
		public LicenseStoreException(string message, Exception innerException, ErrorCode code)
			: base(message, code, innerException)
		{
		}

		protected LicenseStoreException(
			SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }
	}

	[Serializable]
	class LicenseContainerNotFoundException : LicenseStoreException
	{
		/// <summary>
		/// The parameterless form goes through the parameterless base constructor and so gets
		/// LicenseStoreError, not LicenseContainerNotFound.
		/// </summary>
		public LicenseContainerNotFoundException()
		{}

        public LicenseContainerNotFoundException(string message, ErrorCode code)
            : base(message, code)
		{}

        public LicenseContainerNotFoundException(string message, Exception innerException, ErrorCode code)
            : base(message, innerException, code)
        {}

        protected LicenseContainerNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
	}

	[Serializable]
	class LicenseSecurityException : Exception
	{
		/// <summary>
		/// The message is held in this field rather than in the base class, and the Message
		/// override returns it.
		/// </summary>
		readonly string message;

		public override string Message
		{
			get
			{
				return message;
			}
		}

		public LicenseSecurityException(string message)
		{
			// A null message is stored as an empty string, so Message is never null after this
			// constructor.
			if (message == null)
			{
				this.message = String.Empty;
			}
			else
			{
				this.message = message;
			}
		}

		protected LicenseSecurityException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			if (info != null)
			{
				// The message is read back under the same "message" key that GetObjectData writes.
				message = info.GetString("message");
			}
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			if (info != null)
			{
				info.AddValue("message", message);
			}
		}
	}
}
