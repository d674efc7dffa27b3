/*
 * Exposes what the license store holds: it reads stored licenses, builds a placeholder evaluation
 * license, narrows a license list to the ones in effect, checks maintenance coverage against a
 * release date, and forwards change-notification subscriptions. Each operation fetches the
 * ILicenseStore afresh from the services object given to the constructor, so the class keeps no
 * license state of its own. GetLicenses supplies the candidates that ExamineMaintenance
 * classifies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Store;

namespace ValteMex.Licensing.Gen4.Management
{
    public class LicenseInventory : ILicenseInventory
    {
        public bool IsCorrupt
        {
            get
            {
                // A missing store or primary store yields null, and null != false is true, so the
                // inventory reports corrupt unless the primary store explicitly says it is not.
                return _wrapper.GetService<ILicenseStore>()?.PrimaryStore?.IsCorrupt != false;
            }
        }

        private readonly ILicenseServices _wrapper;

        public LicenseInventory(ILicenseServices wrapper)
        {
            _wrapper = wrapper;
        }

        #region Public Interface

        [NotNull]
        public ILicenseDetail Initialize(string productName, int licenseVersion, ProductDetails details = null)
        {
            // A template id from the caller takes precedence; the stored one is looked up below
            // only when the caller gave none.
            int? legacyTemplateId = details?.LicenseTemplateId;

            var svc = _wrapper.GetService<ILicenseStore>();
            // Only this branch writes to the store: it ensures a serial number exists for the
            // product and version and, if the caller supplied a template id, saves it there.
            if (details?.PrepareForNoEvalActivate == true)
            {
                svc.EnsureSerialNumber(productName, licenseVersion);
                if (legacyTemplateId.HasValue)
                    svc.UpdateAdditionalLicenseData(productName, licenseVersion,
                        new AdditionalLicenseData { LicenseTemplateId = legacyTemplateId.Value });
            }

            if (legacyTemplateId == null)
                legacyTemplateId = svc.GetLicenseTemplateId(productName, licenseVersion);


            DeserializedFeature[] feats = null;
            if (legacyTemplateId != null)
                feats = new[]
                {
                    new DeserializedFeature
                    {
                        Name = WellKnownFeatures.LicenseTemplateIdFeatureName,
                        FeatureValue = (ulong) legacyTemplateId.Value
                    }
                };

            // The license is built in memory and returned without being added to the store; all
            // three expiration dates are set to DateTime.MinValue with an explicit expiration
            // type.
            var lic = new DeserializedLicense(feats)
            {
                ProductName = productName,
                LicenseVersion = licenseVersion,
                LicenseType = LicenseType.Evaluation,
                ExpirationDate = ExpirationDateType.Explicit,
                AbsoluteExpirationDate = DateTime.MinValue,
                OriginalAbsoluteExpirationDate = DateTime.MinValue,
                MaintenanceExpiration = DateTime.MinValue
            };
            return new LicenseDetail(lic);
        }

        [NotNull]
        public IEnumerable<ILicenseDetail> GetLicenses(string productName, int? licenseVersion, Func<LicenseType, bool> filter = null)
        {
            // Newest install comes first; ToList materializes the result so repeated enumeration
            // does not query the store again.
            return _wrapper.GetService<ILicenseStore>().RetrieveLicenses(productName, licenseVersion, filter)
                .OrderByDescending(x => x.OriginalInstallDate)
                .Select(x => new LicenseDetail(x)).ToList();
        }


        [NotNull]
        public IEnumerable<ILicenseDetail> ApplyEffectiveFilter(IEnumerable<ILicenseDetail> licenses)
        {
            // A null input is treated as empty and yields an empty array.
            licenses = licenses ?? Enumerable.Empty<ILicenseDetail>();
            var toReturn = new List<ILicenseDetail>();
            // Each product and license version is filtered on its own. Example: a group with an
            // expired Commercial and an unexpired Evaluation loses the Commercial to the expiry
            // filter, adds nothing in the commercial pass, and so falls back to the Evaluation.
            foreach (var grp in licenses.GroupBy(x => new { x.ProductName, x.LicenseVersion }))
            {
                // If the count is unchanged after the commercial pass, the group had no unexpired
                // commercial or volume commercial license.
                var counter = toReturn.Count;

                var licensesForFiltering = grp.Where(x => !x.IsExpired).ToArray();

                var nonExpired = licensesForFiltering.Where(license => license.LicenseType == LicenseType.VolumeCommercial || license.LicenseType == LicenseType.Commercial);
                toReturn.AddRange(nonExpired.Where(x => !x.IsExpired));

                // only for products without commercial and volume commercial, but only
                // for products which does not have unexpired commercial and volume-commercial license.
                if (counter == toReturn.Count)
                {
                    // Only one fallback license per group is kept, the one with the lowest
                    // LicenseOrder value.
                    var other = licensesForFiltering.Select((license) =>
                    {
                        return new
                        {
                            license,
                            order = license.LicenseOrder(),
                            license.IsExpired
                        };
                    }).OrderBy(x => x.IsExpired).ThenBy(x => x.order).FirstOrDefault();
                    if (other != null)
                        toReturn.Add(other.license);
                }

            }

            // The combined result is sorted across groups by LicenseOrder, with ties going to the
            // higher license version.
            return toReturn
                .Select(license =>
                {
                    return new
                    {
                        license,
                        order = license.LicenseOrder()
                    };
                })
                .OrderBy(x => x.order).ThenByDescending(x => x.license.LicenseVersion).Select(x => x.license)
                .ToArray();
        }

        public IProductVersionDetails ManageProductVersionDetails(ILicenseDetail license)
        {
            if (license == null)
                return null;
            return new ProductVersionDetails(_wrapper.GetService<ILicenseStore>(), license.ProductName, license.LicenseVersion);
        }

        #region Issueing events

        public void Subscribe(EventHandler<EventArgs> listener)
        {
            if (listener == null)
                return;

            var svc = _wrapper.GetService<ILicenseStore>();
            // The listener is attached to the primary store only.
            svc.PrimaryStore.RequestChangeNotification(listener);
        }

        public void Unsubscribe(EventHandler<EventArgs> listener)
        {
            if (listener == null)
                return;

            var svc = _wrapper.GetService<ILicenseStore>();
            svc.PrimaryStore.HaltChangeNotification(listener);
        }

        #endregion

        public IEnumerable<MaintCheckResult> ExamineMaintenance(string productName, int licenseVersion,
            Version version, DateTime rtm)
        {
            var changed = new List<MaintCheckResult>();
            // Commercial and volume commercial licenses of the previous license version are
            // examined too, after those of the requested version.
            var oldLicenses = GetLicenses(productName, licenseVersion - 1, x => x == LicenseType.Commercial || x == LicenseType.VolumeCommercial);
            foreach (var license in GetLicenses(productName, licenseVersion, x => x == LicenseType.Commercial || x == LicenseType.VolumeCommercial).Concat(oldLicenses).Where(x => !x.IsExpired && !x.IsTempKey))
            {
                MaintCheckState st;
                // Maintenance reaching the release date keeps a current-version license Unchanged
                // and marks a previous-version one UpdateLicense; maintenance ending earlier needs
                // an online check. Example: target version 5, a version 4 license whose
                // maintenance ends after rtm gives UpdateLicense.
                if (license.MaintenanceExpiration >= rtm)
                    st = license.LicenseVersion == licenseVersion ? MaintCheckState.Unchanged : MaintCheckState.UpdateLicense;
                else
                    st = MaintCheckState.CheckOnline;

                changed.Add(new MaintCheckResult
                {
                    License = license,
                    Status = st,
                    ProductVersion = version,
                    TargetLicenseVersion = licenseVersion,
                    TargetRtm = rtm
                });
            }
            return changed;
        }

        #endregion
    }
}
