/*
 * Exposes loading and export of diagnostic suites as a remotable object in the diagnostics
 * application domain. Each scenario method assigns a new execution context through the
 * CurentContext setter, which empties Suites. It then loads every suite a loader finds, keeps
 * those DiagnosticSelector accepts for that context, and wraps each in a DiagnosticSuiteContract
 * bound to the same context. LoadSuites reuses the current context and creates a default one on
 * first access. ExportResultsToFile writes whatever Suites holds at that moment, so its output
 * reflects the most recent load.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Engine.Contract;

[assembly: DiagnosticPlugin("Core")]

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    /// <summary>
    /// Deriving from MarshalByRefObject means callers in another domain hold a proxy, and
    /// InitializeLifetimeService below governs how long that proxy stays valid.
    /// </summary>
    public class DiagnosticContract:MarshalByRefObject
    {
        private static readonly Log Log =  new Log();

        /// <summary>
        /// Backing field for CurentContext; it stays null until the property is first read or a
        /// scenario method assigns a context.
        /// </summary>
        private ISuiteExecutionContext _context;
        public DiagnosticContract()
        {
            // Unhandled exceptions raised on any thread of this domain reach the log through this
            // handler.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            // Threads that have no explicit culture, such as pool threads, start with the
            // constructing thread's culture instead of the system default.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture;
            CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentUICulture;

            Log.Configure("");
            // Suites starts as an empty list rather than null, so it can be enumerated or exported
            // before any load.
            InitSuites();
        }

        public IList<DiagnosticSuiteContract> Suites { get; private set; }

        public ISuiteExecutionContext CurentContext
        {
            get
            {
                // The default context is created lazily, the first time anything reads the
                // property.
                if (_context == null)
                {
                    _context = CreateDefaultContext();
                }
                return _context;
            }
            // Replacing the context also clears Suites, so suites bound to the previous context
            // never sit alongside the new one; each caller reloads right after.
            private set
            {
                _context = value;
                InitSuites();
            }
        }

        public void LoadSuites()
        {
            LoadSuitesForContext(CurentContext);
        }

        [Obsolete("Method LoadSuitesForFreshMiniScenario() is obsolete, please use LoadSuitesForFreshInstallScenario(IEnumerable<KeyValuePair<string, Version>> modules) instead.")]
        public void LoadSuitesForFreshMiniScenario()
        {
            // Same flow as the module-aware fresh install scenario, but the context is built
            // without a module list.
            CurentContext =  new ExecutionContextFactory().CreateFreshInstallContext();
            LoadSuitesForContext(CurentContext);
        }

        public void LoadSuitesForFreshInstallScenario(IEnumerable<KeyValuePair<string, Version>> modules)
        {
            if (modules == null)
            {
                throw new ArgumentNullException("modules");
            }

            // Select is deferred, so the factory receives a lazy sequence that builds a ModuleInfo
            // for each key/value pair whenever it is enumerated.
            IEnumerable<ModuleInfo> installedModules = modules.Select(m => new ModuleInfo
            {
                ModuleName = m.Key,
                Version = m.Value
            });

            CurentContext = new ExecutionContextFactory().CreateFreshInstallContext(installedModules);
            LoadSuitesForContext(CurentContext);
        }

        public void LoadSuitesForUpgradeScenario(IEnumerable<KeyValuePair<string, Version>> modules)
        {
            if (modules == null)
            {
                throw new ArgumentNullException("modules");
            }

            IEnumerable<ModuleInfo> installedModules = modules.Select(m => new ModuleInfo
            {
                ModuleName = m.Key,
                Version = m.Value
            });

            CurentContext = new ExecutionContextFactory().CreateUpgradeContext(installedModules);
            LoadSuitesForContext(CurentContext);
        }

        public void LoadSuitesForMaintenanceJobScenario()
        {
            CurentContext = new ExecutionContextFactory().CreateMaintenanceContext();
            LoadSuitesForContext(CurentContext);
        }

        public void LoadSuitesForOrionHealthPageScenario()
        {
            CurentContext = new ExecutionContextFactory().CreateOrionHealthPageContext();
            LoadSuitesForContext(CurentContext);
        }

        public void LoadSuitesForOrionTopologyDiagnosticsPageScenario()
        {
            CurentContext = new ExecutionContextFactory().CreateOrionTopologyDiagnosticsPageContext();

            // Unlike the other scenarios, suites come from TopologyDiagnosticSuiteFactory instead
            // of the default factory over the plugin folder.
            IDiagnosticLoader loader = new DiagnosticLoader(new TopologyDiagnosticSuiteFactory(), new DiagnosticSuiteNodeFactory());
            LoadSuitesForContext(loader, CurentContext);
        }


        public override object InitializeLifetimeService()
        {
            System.Runtime.Remoting.Lifetime.ILease lease = (System.Runtime.Remoting.Lifetime.ILease)base.InitializeLifetimeService();
            // Lease settings can only be changed while the lease is still in its Initial state. An
            // idle proxy lives 30 minutes, each call tops the remaining time up to at least 10
            // seconds, and sponsors get 2 minutes to answer before expiry.
            if (lease != null && (lease.CurrentState == System.Runtime.Remoting.Lifetime.LeaseState.Initial))
            {
                lease.InitialLeaseTime = TimeSpan.FromMinutes(30);
                lease.SponsorshipTimeout = TimeSpan.FromMinutes(2);
                lease.RenewOnCallTime = TimeSpan.FromSeconds(10);
            }
            return lease;
        }

        public string ExportResultsToFile()
        {
            // Item1 is the JSON path and Item2 the HTML path; only the JSON path is returned to
            // the caller.
            var filePaths = DiagnosticEngine.GetExportFilePath();
            DiagnosticEngine.ExportResults(Suites.Select(s => s.Content).ToList(), filePaths);
            return filePaths.Item1;
        }

        internal void LoadSuitesForContext(ISuiteExecutionContext context)
        {
            // The default loader builds its suite factory over the domain's base directory, which
            // is where suites are looked for.
            LoadSuitesForContext(new DiagnosticLoader(new DiagnosticSuiteReflectionFactory(GetDefaultPluginPath()), new DiagnosticSuiteNodeFactory()), context);
        }

        private void LoadSuitesForContext(IDiagnosticLoader loader, ISuiteExecutionContext context)
        {
            if (loader == null)
            {
                throw new ArgumentNullException("loader");
            }

            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            var allNodes = loader.LoadAllDiagnosticSuites();
            var filteredNodes = new DiagnosticSelector().FilterDiagnosticNodes(allNodes, context);
            // Suites is assigned only after loading, filtering and wrapping all finish, so a
            // failure part-way leaves its previous value in place.
            Suites = filteredNodes
                .Select(s => new DiagnosticSuiteContract(s, context))
                .ToList();
        }

        private static ISuiteExecutionContext CreateDefaultContext()
        {
            ExecutionContextFactory executionContextFactory = new ExecutionContextFactory();

            // A Fresh execution engine gets a fresh-install context; any other engine gets the
            // factory's default context.
            return executionContextFactory.GetExecutionEngine() == SuiteExecutionEngine.Fresh
                ? executionContextFactory.CreateFreshInstallContext()
                : executionContextFactory.GetDefaultContext();
        }

        private static string GetDefaultPluginPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        private void InitSuites()
        {
            Suites = new List<DiagnosticSuiteContract>();
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not derive from Exception, because non-CLS code can throw other
            // objects, so the fallback logs the object's string form.
            var exception = e.ExceptionObject as Exception;
            if (exception != null)
            {
                Log.Error("Unhandled exception occured in active diagnostics domain.", exception);
            }
            else
            {
                Log.ErrorFormat("Unhandled exception object thrown in active diagnostics domain: {0}"
                    , e.ExceptionObject);
            }
        }
    }
}
