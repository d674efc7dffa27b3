/*
 * Hands out license service objects tied to a store. The parameterless overload uses the shared
 * LicenseStoreFactory instance, and the other wraps the given primary store in a new
 * LicenseStoreDAL and LicenseStore on every call.
 */
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Management;
using ValteMex.Licensing.Gen4.Store;

namespace ValteMex.Licensing.Gen4
{
    public sealed class LicenseServiceSource : ILicenseServicesSource
    {
        public ILicenseServices Services()
        {
            return new LicenseServices { Store = LicenseStoreFactory.Instance };
        }

        public ILicenseServices Services(IPrimaryStore store)
        {
            return new LicenseServices { Store = new LicenseStore(new LicenseStoreDAL(store)) };
        }

        public bool SetDefaultStore(IPrimaryStore store)
        {
            // A null store is passed to SetAs as null rather than wrapped, and both paths return
            // true.
            if (store == null)
            {
                LicenseStoreFactory.SetAs(null);
                return true;
            }

            LicenseStoreFactory.SetAs(new LicenseStore(new LicenseStoreDAL(store)));
            return true;
        }
    }
}
