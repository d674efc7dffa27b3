/*
 * License keeper for a server inside an OrionPool. Every assignment method throws
 * InvalidAssignmentException, and the inventory is read from the pool.
 */
using System.Collections.Generic;

using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Orion.Licensing
{
    public class InPoolLicenseKeeper : ILicenseKeeper
    {
        private readonly OrionPool _pool;

        public InPoolLicenseKeeper(OrionPool pool)
        {
            if (pool == null)
            {
                throw new System.ArgumentNullException(nameof(pool));
            }

            _pool = pool;
        }

        public bool CanAccept(License licenseToAccept)
        {
            // CanAccept throws rather than returning false, so even asking whether a license fits
            // ends in an exception.
            throw new InvalidAssignmentException("Can not directly assign a license to a server in a Pool.");
        }

        public IReadOnlyCollection<License> Accept(License licenseToAccept)
        {
            throw new InvalidAssignmentException("Can not directly assign a license to a server in a Pool.");
        }

        public bool Remove(ILicenseIdentity licenseToRemove)
        {
            throw new InvalidAssignmentException("Can not directly assign a license to a server in a Pool.");
        }

        public IReadOnlyCollection<License> GetLicenseInventory()
        {
            // The server reports the pool's licenses as its own, since this keeper stores no
            // licenses of its own.
            return _pool.GetLicenseInventory();
        }
    }
}
