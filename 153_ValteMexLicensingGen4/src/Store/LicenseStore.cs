/*
 * Wraps an ILicenseStoreDAL, which defaults to LicenseStoreDAL when none is passed, and forwards
 * most calls to it unchanged. The constructor compares the data layer's creation date with the
 * current time and may call SelfDestructEvals on the ancillary store before any other method runs.
 * RetrieveLicenses narrows and sorts the layer's validated licenses. The private
 * EnsureSerialNumber backs both serial lookups by name and creates a license container only when
 * asked to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Store
{
	internal class LicenseStore : ILicenseStore
	{
		private static readonly Log _log = new Log();

		private readonly ILicenseStoreDAL _dal;

		public IPrimaryStore PrimaryStore => _dal.PrimaryStore;

		public LicenseStore(ILicenseStoreDAL dal = null)
		{
			_dal = dal ?? new LicenseStoreDAL();
			// Days counts whole days and drops any remainder, so the branch runs only when the
			// creation date lies at least 90 full days after the current time; a gap of 89 days 23
			// hours does not trigger it.
			if (_dal.GetCreationDate().Subtract(DateTime.Now.AllowTests()).Days >= 90)
			{
				PrimaryStore.AncillaryStore.SelfDestructEvals();
			}
		}

		/// <summary>
		/// The pass-through methods below add no checks of their own; locking, filtering and
		/// persistence all happen in the data layer.
		/// </summary>
		public IEnumerable<ILicenseDetail> Remove(Func<LicenseContainer, bool> containerClause, Func<ILicenseDetail, bool> entryClause)
		{
			return _dal.Remove(containerClause, entryClause);
		}

		public IEnumerable<LoadLicenseResult> LoadContent(string fileContent)
		{
			return _dal.LoadContent(fileContent);
		}

		public List<ValidatedLicenseData> FetchValidLicenses(string appName = null, int? licenseVersion = null, Func<LicenseType, bool> typeFn = null, uint? familyId = null)
		{
			return _dal.FetchValidLicenses(appName, licenseVersion, typeFn, familyId);
		}

		public LicenseStaleState GetStaleState(TimeSpan timeSinceLastScan)
		{
			return _dal.GetStaleState(timeSinceLastScan);
		}

		public void ClearStaleState(Func<LicenseContainer, bool> containerClause)
		{
			_dal.ClearStaleState(containerClause);
		}

		public T WithinRequiredLock<T>(Func<IPrimaryStore, T> action)
		{
			return _dal.WithinRequiredLock(action);
		}

		public long GetInternalStateHint()
		{
			return _dal.GetInternalStateHint();
		}

		public List<ILicense> RetrieveLicenses(string appName = null, int? licenseVersion = null, Func<LicenseType, bool> filter = null)
		{
			// Only these five types pass, so other types that the data layer returns are dropped
			// even when filter allows them.
			Func<ILicense, bool> isSupportedType = (ILicense x) => x.LicenseType == LicenseType.Commercial || x.LicenseType == LicenseType.Eval || x.LicenseType == LicenseType.EvalExtension || x.LicenseType == LicenseType.FreeTool || x.LicenseType == LicenseType.VolumeCommercial;
			List<ILicense> source = (from x in _dal.FetchValidLicenses(appName, licenseVersion, filter).Select((ValidatedLicenseData x) => x.Details)
				where isSupportedType(x)
				select x).ToList();
			// The newest original install date comes first; OrderByDescending is stable, so ties
			// keep the data layer's order.
			return source.OrderByDescending((ILicense x) => x.OriginalInstallDate.Ticks).ToList();
		}

		public void UpdateAdditionalLicenseData(string appName, int licenseVersion, AdditionalLicenseData additionalData)
		{
			// An empty name is rejected as well, but it is still reported as an
			// ArgumentNullException.
			if (string.IsNullOrEmpty(appName))
			{
				throw new ArgumentNullException("appName");
			}
			_dal.UpdateAdditionalLicenseData(appName, licenseVersion, additionalData);
		}

		public AdditionalLicenseData GetAdditionalLicenseData(string appName, int licenseVersion)
		{
			if (string.IsNullOrEmpty(appName))
			{
				throw new ArgumentNullException("appName");
			}
			return _dal.GetAdditionalLicenseData(appName, licenseVersion);
		}

		public byte[] GetSerialNumber(ILicenseDetail license)
		{
			return _dal.GetSerialNumber(license);
		}

		public byte[] EnsureSerialNumber(string appName, int licenseVersion)
		{
			return EnsureSerialNumber(appName, licenseVersion, createIfNotFound: true);
		}

		public byte[] GetSerialNumber(string appName, int licenseVersion)
		{
			return EnsureSerialNumber(appName, licenseVersion, createIfNotFound: false);
		}

		/// <summary>
		/// Returns the serial already stored for this name and version. If none exists and
		/// createIfNotFound is set, it takes a fresh serial from the parameterless lookup and
		/// records it in a new container. It returns null when no fresh serial is available or the
		/// container cannot be created. Unlike the additional-data methods, it does not reject an
		/// empty appName.
		/// </summary>
		private byte[] EnsureSerialNumber(string appName, int licenseVersion, bool createIfNotFound)
		{
			if (appName == null)
			{
				throw new ArgumentNullException("appName");
			}
			byte[] array = _dal.GetSerialNumber(appName, licenseVersion);
			// With createIfNotFound false, a missing serial comes back as null.
			if (array != null || !createIfNotFound)
			{
				return array;
			}
			array = _dal.GetSerialNumber();
			if (array == null)
			{
				return null;
			}
			if (!_dal.CreateLicenseContainer(appName, licenseVersion, array))
			{
				return null;
			}
			return array;
		}

		public bool CanWriteToLicenseStore()
		{
			return _dal.CanWriteToLicenseStore();
		}

		public ProxyDetails GetHttpProxySettings()
		{
			return _dal.GetHttpProxySettings();
		}

		public bool SaveHttpProxySettings(ProxyDetails settings)
		{
			return _dal.StoreHttpProxySettings(settings);
		}

		public void ConvertLicensesToLegacyFormat()
		{
			_dal.ConvertLicensesToLegacyFormat();
		}
	}
}
