/*
 * Resolves requested service interfaces to implementations for the licensing library. GetService
 * either passes every request to a proxy supplied at construction or matches the requested type
 * against a fixed list; most matches build a new object on each call and hand it this instance, so
 * they all read the same Store property, while the background update manager is one shared
 * instance. Store-backed services see whatever Store holds at the moment of the call.
 */
using System.Diagnostics;
using System.Reflection;

using ValteMex.Licensing.Gen4.Analysis;
using ValteMex.Licensing.Gen4.Communication;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Store;

namespace ValteMex.Licensing.Gen4.Management
{
    internal class LicenseServices : ILicenseServices
    {
        internal ILicenseStore Store { get; set; }

        public LicenseServices()
        {

        }

        internal LicenseServices(ILicenseServices proxy)
        {
            _proxy = proxy;
        }

        internal static bool IsTrustedCaller(Assembly ass)
        {
            // True only when the given assembly is the one that contains this class.
            return ass == Assembly.GetExecutingAssembly();
        }
        private readonly ILicenseServices _proxy;

        [DebuggerStepThrough]
        public T GetService<T>() where T : class
        {
            // With a proxy, Store and every mapping below are bypassed entirely.
            if (_proxy != null)
                return _proxy.GetService<T>();

            if (typeof(T) == typeof(ILicenseInventory))
                return (T)(object)new LicenseInventory(this);
            if (typeof(T) == typeof(IOfflineManagement) || typeof(T) == typeof(IOfflineInternalManagement))
                return (T)(object)new OfflineManagement(this);
            if (typeof(T) == typeof(IOnlineManagement))
                return (T)(object)new OnlineManagement(Store, new Gen4ServiceFactory(), new LicenseInventory(this), new OfflineManagement(this));
            if (typeof(T) == typeof(IFrameworkManagement))
                return (T)(object)new FrameworkManagement(this);
            if (typeof(T) == typeof(IGen4ServiceFactory))
                return (T)(object)new Gen4ServiceFactory();
            if (typeof(T) == typeof(IBackgroundUpdateManager))
                return (T)(object)BackgroundUpdateManager.Instance;
            if (typeof(T) == typeof(IDiagnosticRunner))
                return (T)(object)new DiagnosticTaskRunner(Models.DiagnosticPackage.None);
            if (typeof(T) == typeof(IUndocumented))
                return (T)(object)new UndocumentedApi(this);
            if (typeof(T) == typeof(IExportManagement))
            {
                // Export needs the primary store, so without a Store the caller receives null.
                if (Store != null)
                    return (T)(object)new LicenseStoreDAL(Store.PrimaryStore);
                else
                    return default(T);
            }
            if (typeof(T) == typeof(IRememberHardware))
                return (T)(object)new PersistenceManagement(this);
            if (typeof(T) == typeof(ILicenseStore))
                return (T)Store;
            // An unrecognized interface type resolves to null rather than throwing.
            return null;
        }
    }
}
