/*
 * Keeps a list of accepted licenses and decides acceptance through a fixed set of traits. A
 * license passes if at least one trait accepts it given the licenses already held. Accept
 * re-checks every held license after adding one and reports those that no longer pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Licensing
{
    internal class TraitsLicenseKeeper :
        ILicenseKeeper
    {
        private readonly IReadOnlyCollection<ILicenseKeeperTrait> _traits;
        private readonly List<License> _licenses = new List<License>();

        public TraitsLicenseKeeper(IReadOnlyCollection<ILicenseKeeperTrait> traits)
        {
            if (traits == null)
            {
                throw new ArgumentNullException("traits");
            }

            _traits = traits;
        }

        public bool CanAccept(License licenseToAccept)
        {
            if (licenseToAccept == null)
            {
                throw new ArgumentNullException("licenseToAccept");
            }

            // An empty trait set accepts nothing, since Any over no traits is false.
            return _traits.Any(trait => trait.CanAccept(_licenses, licenseToAccept));
        }

        public IReadOnlyCollection<License> Accept(License licenseToAccept)
        {
            if (licenseToAccept == null)
            {
                throw new ArgumentNullException("licenseToAccept");
            }

            // The trait check runs before the duplicate check, so re-accepting a held license that
            // now fails the traits throws instead of returning an empty array.
            if (!CanAccept(licenseToAccept))
            {
                throw new InvalidAssignmentException();
            }

            if (_licenses.Contains(licenseToAccept))
            {
                return new License[0];
            }

            _licenses.Add(licenseToAccept);

            // Each held license, the new one included, is checked against the list that now holds
            // all of them. The ones that fail are returned but are not removed here.
            return _licenses
                .Where(license => !CanAccept(license))
                .ToArray();
        }

        public bool Remove(ILicenseIdentity licenseToRemove)
        {
            if (licenseToRemove == null)
            {
                throw new ArgumentNullException("licenseToRemove");
            }

            // Removes every license equal to the given identity and reports whether at least one
            // was removed.
            return _licenses.RemoveAll(license => license.Equals(licenseToRemove)) > 0;
        }

        public IReadOnlyCollection<License> GetLicenseInventory()
        {
            // Returns a copy, so callers cannot change the held list.
            return _licenses.ToArray();
        }
    }
}
