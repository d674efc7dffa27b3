// Hands out the one licence store of this process (binary licence format, registry data access, signature validator).
using ValteMex.Licensing.Framework.Interfaces;

namespace ValteMex.Licensing.Framework.Store
{
    internal class SingletonLicenseStoreFactory : ILicenseStoreFactory
    {
        private static readonly object Sync = new object();
        private static ILicenseStore store;

        public ILicenseStore CreateLicenseStore()
        {
            lock (Sync)
            {
                if (store == null)
                    store = new LicenseStore(new LicenseBinaryFormatter(), new LicenseStoreDAL(), new LicenseValidator());
                return store;
            }
        }
    }
}
