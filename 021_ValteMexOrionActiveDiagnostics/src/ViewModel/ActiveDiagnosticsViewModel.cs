/*
 * Holds the top-level wizard state: the product version read from the registry, the default
 * execution context, the product catalog and the page currently shown. LoadSuites must be called
 * after construction. It loads every diagnostic suite, keeps the full list in AllDiagnosticSuites
 * and filters it against the default context into Suites. It then builds a ConfigurationViewModel
 * from the filtered suites and starts the update-message check. Pages reach back into this object
 * for the full suite list, the default context and whether an upgrade scan is possible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Engine;
using ValteMex.Orion.ActiveDiagnostics.Model;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using Registry = Microsoft.Win32.Registry;
using ValteMex.Diagnostics.ViewModel;

namespace ValteMex.Orion.ActiveDiagnostics.ViewModel
{
    internal class ActiveDiagnosticsViewModel : ViewModelBase
    {
        private readonly IList<ModuleVersionCatalogModel> _productCatalog;
        private readonly ISuiteExecutionContext _defaultContext;
        private IList<TaskSuiteModel> _suites;
        private ViewModelBase _currentPage;
        /// <summary>
        /// The 32-bit registry view of the product's core key; CurrentVersion reads its Version
        /// value.
        /// </summary>
        private const String ActiveDiagnosticsKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\ValteMex\Orion\Core";
        private static readonly Logging.Log _log = new Logging.Log();
        private UpdateMessageModel _updateMessage;

        /// <summary>
        /// Registry.GetValue yields the empty-string default when the Version value is absent and
        /// null when the key itself is missing, so the caption can be just "Version ".
        /// </summary>
        public static string CurrentVersion => "Version " + Registry.GetValue(ActiveDiagnosticsKey, "Version", string.Empty);

        public static string WindowCaption => Strings.Resources.Wizard_WindowCaption;

        public static string WindowTitle => Strings.Resources.Wizard_WindowTitle;

        public ISuiteExecutionContext DefaultExecutionContext => _defaultContext;

        /// <summary>
        /// Lets a binding ask for a page by its runtime type name: for example,
        /// this["ConfigurationViewModel"] returns the current page only while it is a
        /// ConfigurationViewModel, and null otherwise.
        /// </summary>
        public ViewModelBase this[String name] => _currentPage == null ||
                                          _currentPage.GetType().Name != name
                                              ? null
                                              : _currentPage;

        public ViewModelBase CurrentPage
        {
            get => _currentPage;
            set
            {
                _currentPage = value;
                // "Item[]" is the property name that tells WPF bindings on the indexer to re-query
                // every key after the page changes.
                OnPropertyChanged("Item[]");
            }
        }
        public UpdateMessageModel UpdateMessage
        {
            get => _updateMessage;
            set
            {
                _updateMessage = value;
                OnPropertyChanged(nameof(UpdateMessage));
            }
        }

        public IList<TaskSuiteModel> Suites => _suites;

        /// <summary>
        /// An upgrade scan is offered only when the catalog has at least one product entry.
        /// </summary>
        public bool UpgradeScanAvailable => _productCatalog != null && _productCatalog.Any();

        public ActiveDiagnosticsViewModel(IList<ModuleVersionCatalog> productCatalog, ISuiteExecutionContext context)
        {
            _productCatalog = productCatalog.Select(c => new ModuleVersionCatalogModel(c)).ToList();
            _defaultContext = context;

            UpdateMessage = new UpdateMessageModel();
        }

        public IList<IDiagnosticSuiteNode> AllDiagnosticSuites { get; private set; }

        public void LoadSuites()
        {
            // Suites must be loaded first, because the configuration page below is built from
            // _suites.
            LoadDiagnosticSuites(new DiagnosticLoader().LoadAllDiagnosticSuites());

            _currentPage = new ConfigurationViewModel(_suites, this, _productCatalog);

            UpdateMessage.StartUpdateAsync();
        }

        private void LoadDiagnosticSuites(IList<IDiagnosticSuiteNode> allDiagnosticSuites)
        {
            if (allDiagnosticSuites == null)
            {
                _log.DebugFormat("Nothing to load, returning...");
                return;
            }

            // The unfiltered list is kept because the configuration page resets every node from it
            // and re-filters it for upgrade scans.
            AllDiagnosticSuites = allDiagnosticSuites;

            _log.DebugFormat("Filtering {0} DiagnosticSuite nodes for current context (Scenario: {1}, Engine: {2})...", allDiagnosticSuites.Count, _defaultContext.Scenario, _defaultContext.Engine);

            // Filtering uses the default context given to the constructor; each surviving node is
            // then wrapped in a TaskSuiteModel.
            var selectedSuites = new DiagnosticSelector().FilterDiagnosticNodes(allDiagnosticSuites, _defaultContext);
            _log.DebugFormat("Loading list of {0} DiagnosticSuite nodes...", selectedSuites.Count);
            _suites = selectedSuites.Select(s => new TaskSuiteModel(s)).ToList();
        }
    }
}
