/*
 * Helpers over the license store that look up a license template id, wipe the store for tests, and
 * load one license from a Base64 text file. A template id stored on any valid license wins over
 * the product's additional data. File loading returns null on any failure and logs unexpected
 * exceptions.
 */
using System;
using System.IO;
using System.Linq;

using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Management;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Store;
using Log = ValteMex.Logging.Log;

namespace ValteMex.Licensing.Gen4.Extensions
{
	public static class StoreExtensions
	{
		internal static int? GetLicenseTemplateId(this ILicenseStore store, string productName, int licenseVersion) {
            // Takes the first valid license that carries a template id feature and skips licenses
            // without one.
            var recordId = store.FetchValidLicenses(productName, licenseVersion, null).Select(x => x.Details).Select(x => new LicenseDetail(x).GetValue(WellKnownFeatures.LicenseTemplateIdFeatureName)).Where(x => x.HasValue).Select(x => (int?)x).FirstOrDefault();
            if (recordId.HasValue)
                return recordId;
		    // With no such license, the id stored in the product's additional data is used, or
		    // null when that data is missing.
		    return store.GetAdditionalLicenseData(productName, licenseVersion)?.LicenseTemplateId;
		}
        internal static void ResetForTesting(this ILicenseStoreDAL dal) {
            // The ancillary store is destroyed before the primary store.
            dal.PrimaryStore.AncillaryStore.SelfDestruct();
            dal.PrimaryStore.SelfDestruct();
            //Accessing this property will cause it to reload...
            var _ = dal.PrimaryStore.ContainerRoot.IsValid;
	    }

		public static LoadLicenseResult LoadNonNodeLockFile(this ILicenseStore store, string path, Func<ILicenseDetail, bool> fnFilter = null)
		{
			try
			{
				// A missing file returns null without logging.
				if (!File.Exists(path))
					return null;
				using (StreamReader reader = File.OpenText(path))
				{
					var contents = reader.ReadToEnd();
					// The license is decoded here only so the filter can be applied; the store
					// then loads it again from the original text.
					var license = LicenseBinaryFormatter.Deserialize(Convert.FromBase64String(contents));
					if (fnFilter != null && !fnFilter.Invoke(new LicenseDetail(license)))
						return null;
					return store.LoadContent(contents).FirstOrDefault();
				}
			}
			catch (Exception ex)
			{
				// Bad Base64, a failed decode or a store error ends up here and returns null.
				_log.Error($"unexpected error loading license file '{path}'", ex);
			}

			return null;
		}

		private static readonly Log _log = new Log();
	}
}
