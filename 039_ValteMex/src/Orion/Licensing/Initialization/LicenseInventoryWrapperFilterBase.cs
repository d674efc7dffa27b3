/*
 * Decorates an ILicenseInventory so that subclasses can trim the licenses it reports. Only
 * GetLicenses changes behaviour: it materializes the inner result and passes it through
 * FilterLicenses. Every other member forwards straight to the wrapped inventory, so Initialize,
 * ApplyEffectiveFilter and the maintenance and event members see unfiltered data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using LicenseType = ValteMex.Licensing.Gen4.Models.LicenseType;

namespace ValteMex.Orion.Licensing.Initialization
{
    internal abstract class LicenseInventoryWrapperFilterBase : ILicenseInventory
    {
        private readonly ILicenseInventory _inventory;

        public bool IsCorrupt => _inventory.IsCorrupt;

        protected LicenseInventoryWrapperFilterBase(ILicenseInventory inventory)
        {
            _inventory = inventory ?? throw new ArgumentNullException(nameof(inventory));
        }

        /// <summary>
        /// Implementations receive a materialized list, so they may enumerate it more than once.
        /// </summary>
        protected abstract IReadOnlyCollection<ILicenseDetail> FilterLicenses(IReadOnlyCollection<ILicenseDetail> licenses);

        public ILicenseDetail Initialize(
            string productName,
            int licenseVersion,
            ProductDetails details = null)
            => _inventory.Initialize(productName, licenseVersion, details);

        public IEnumerable<ILicenseDetail> GetLicenses(
            string productName = null,
            int? licenseVersion = null,
            Func<LicenseType, bool> filter = null)
        {
            // ToList runs the inner query once and yields a list that satisfies the
            // IReadOnlyCollection parameter of FilterLicenses.
            var licenses = _inventory.GetLicenses(productName, licenseVersion, filter).ToList();
            return FilterLicenses(licenses);
        }

        public IEnumerable<ILicenseDetail> ApplyEffectiveFilter(IEnumerable<ILicenseDetail> licenses)
            => _inventory.ApplyEffectiveFilter(licenses);

        public IProductVersionDetails ManageProductVersionDetails(ILicenseDetail license)
            => _inventory.ManageProductVersionDetails(license);

        public IEnumerable<MaintCheckResult> ExamineMaintenance(string productName, int licenseVersion, Version version, DateTime rtm)
            => _inventory.ExamineMaintenance(productName, licenseVersion, version, rtm);

        public void Subscribe(EventHandler<EventArgs> listener)
            => _inventory.Subscribe(listener);

        public void Unsubscribe(EventHandler<EventArgs> listener)
            => _inventory.Unsubscribe(listener);
    }
}
