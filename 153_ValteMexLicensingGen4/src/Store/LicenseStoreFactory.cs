using System;
using ValteMex.Licensing.Gen4.Interfaces;

namespace ValteMex.Licensing.Gen4.Store
{
	internal class LicenseStoreFactory
	{
		/// <summary>
		/// Load a license store instance as a singleton
		/// </summary>
		public static ILicenseStore Instance
		{
            get
            {
                return _lazyInstance.Value;
            }
        }
        /// <summary>
        /// Set the supplied store as the instance.  This is a test only method.
        /// </summary>
        /// <param name="store">the mock store</param>
        internal static void SetAs(ILicenseStore store)
        {
            // Passing null restores the default store, so a test can undo its mock. Replacing the
            // Lazy only affects callers that read Instance afterwards.
            _lazyInstance = (store == null) ? new Lazy<ILicenseStore>(() => new LicenseStore()) :  new Lazy<ILicenseStore>(() => store);
			
		}
		private static Lazy<ILicenseStore> _lazyInstance = new Lazy<ILicenseStore>(() => new LicenseStore());
	}
}
