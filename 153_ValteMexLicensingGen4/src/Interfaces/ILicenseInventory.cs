/*
 * Querying side of licensing: Initialize, marked NotNull, returns a detail for a product and
 * license version, GetLicenses filters by optional product, version and type predicate, and
 * ApplyEffectiveFilter narrows a given sequence. It also exposes per-license version details,
 * maintenance examination against a version and release date, a corruption flag and change
 * subscriptions.
 */
using ValteMex.Licensing.Gen4.Models;
using System;
using System.Collections.Generic;

namespace ValteMex.Licensing.Gen4.Interfaces
{
    public interface ILicenseInventory
    {
        bool IsCorrupt { get; }

        [NotNull]
        ILicenseDetail Initialize(string productName, int licenseVersion, ProductDetails details = null);

        [NotNull]
        IEnumerable<ILicenseDetail> GetLicenses(string productName = null, int? licenseVersion = null,
            Func<LicenseType, bool> filter = null);

        [NotNull]
        IEnumerable<ILicenseDetail> ApplyEffectiveFilter(IEnumerable<ILicenseDetail> licenses);

        IProductVersionDetails ManageProductVersionDetails(ILicenseDetail license);

        IEnumerable<MaintCheckResult> ExamineMaintenance(string productName, int licenseVersion, Version version,
            DateTime rtm);

        void Subscribe(EventHandler<EventArgs> listener);

        void Unsubscribe(EventHandler<EventArgs> listener);
    }
}
