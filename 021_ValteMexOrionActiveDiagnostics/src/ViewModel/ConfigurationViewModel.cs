/*
 * Drives the configuration page, where the user picks scan, upgrade scan, import or individual
 * tests. It wraps each suite in a TaskSuiteViewModel and listens to its property changes. The
 * chosen action flows through chained property setters that recompute panel visibility and whether
 * the scan button is enabled. Commands start work through a ProgressViewModel for scans and
 * imports, export results to JSON plus an HTML log, or run every suite in an order set by
 * EnvironmentCriteria. The parent view model supplies the full suite list, the default context and
 * whether an upgrade scan is available.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Microsoft.Win32;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Engine;
using ValteMex.Orion.ActiveDiagnostics.Model;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Diagnostics.ViewModel;

namespace ValteMex.Orion.ActiveDiagnostics.ViewModel
{
    internal class ConfigurationViewModel : ViewModelBase
    {
        private IList<TaskSuiteViewModel> _suites;
        /// <summary>
        /// The parent wizard view model, used for the default context, the unfiltered suite list
        /// and upgrade availability.
        /// </summary>
        private readonly ActiveDiagnosticsViewModel _godViewModel;
        private DiagnosticsActionType _diagnosticsAction;
        private bool _testSelectionChecked;
        private bool _testSelectionVisible = true;
        private bool _testTreeVisible;
        private bool _testSelectDeselectAllVisible;
        private bool _testScanForKnownDefectsEnabled;
        private bool _individualTestsVisible;
        private bool _taskAreRunning;
        private bool _isTestResult;
        private object _actualNode;

        public ConfigurationViewModel(IList<TaskSuiteModel> suites, ActiveDiagnosticsViewModel godViewModel, IList<ModuleVersionCatalogModel> productCatalog)
        {
            _suites = suites.Select(s => new TaskSuiteViewModel(s)).ToList();
            // Each suite's property changes feed back into the enabled and running flags through
            // TaskSuiteViewModelOnPropertyChanged.
            _suites.ToList().ForEach(s =>
            {
                s.PropertyChanged += TaskSuiteViewModelOnPropertyChanged;
            });

            _godViewModel = godViewModel;

            SetTestScanForKnownDefectsEnabled();
            ExportResultsVisible = true;

            // UpgradeSuiteOptions is created before DiagnosticsAction is set, because that
            // setter's chain reads UpgradeSuiteOptions when it recomputes the enabled flag. When
            // an upgrade scan is available, it becomes the preselected action.
            if (UpgradeScanAvailable)
            {
                UpgradeSuiteOptions = new UpgradeSuiteOptionsViewModel(productCatalog);
                DiagnosticsAction = DiagnosticsActionType.UpgradeScan;
                UpgradeSuiteOptions.PropertyChanged += UpgradeSuiteOptions_PropertyChanged;
            }
        }

        public UpgradeSuiteOptionsViewModel UpgradeSuiteOptions { get; private set; }

        internal int GetTasksCount()
        {
            return _suites.Sum(p => p.Tasks.Count);
        }

        internal int GetActiveTasksCount()
        {
            return _suites.Sum(p => p.ActiveTasksCount);
        }

        internal void SetTestScanForKnownDefectsEnabled()
        {
            // For Scan, the button is enabled unless the test tree is shown with no active task.
            // Example: selection visible and checked with 0 active tasks gives false || false ||
            // false, so disabled; with 3 active tasks the last term is true. If the tree is
            // hidden, the first term alone enables it. For UpgradeScan it follows the upgrade
            // option selection; for other actions the value is left unchanged.
            if (DiagnosticsActionType.Scan == _diagnosticsAction)
                TestScanForKnownDefectsEnabled = (!_testTreeVisible || !(_testSelectionVisible || _testSelectionChecked)) || ((_testSelectionVisible ? (GetActiveTasksCount() > 0) : false));
            else if (_diagnosticsAction == DiagnosticsActionType.UpgradeScan)
                TestScanForKnownDefectsEnabled = UpgradeSuiteOptions != null && UpgradeSuiteOptions.IsUpgradeActionSelected;
        }

        internal void SetTestSelectDeselectAllVisible()
        {
            TestSelectDeselectAllVisible = TestSelectionVisible && TestSelectionChecked;
        }

        internal void TaskSuiteViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change in a suite's active task count can flip the Scan rule, which depends on
            // GetActiveTasksCount.
            if (e.PropertyName == "ActiveTasksCount")
            {
                SetTestScanForKnownDefectsEnabled();
            }

            if (e.PropertyName == "IsOperationPending")
            {
                // Both flags are recomputed across every suite, not only the sender, so one suite
                // finishing does not clear the running state of another.
                TaskAreRunning = _suites.Any(s => s.IsOperationPending);
                IsTestResult = _suites.Any(s => s.Status != DiagnosticStatus.Unknown);
            }
        }

        private void UpgradeSuiteOptions_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsUpgradeActionSelected")
            {
                SetTestScanForKnownDefectsEnabled();
            }
        }

        public static String AdvancedOptionsCheckCaption => Strings.Resources.Wizard_AdvancedOptionsCheckCaption;

        public static String ScanEnvironmentOptionCaption => Strings.Resources.Wizard_ScanEnvironmentOption;
        public static String UpgradeScanOptionCaption => Strings.Resources.Wizard_UpgradeOption;
        public static String ImportResultsOptionCaption => Strings.Resources.Wizard_ImportResultsOption;

        public static String ScanEnvironmentCaption => Strings.Resources.Wizard_ScanForKnownDefects;
        public static String ImportCaption => Strings.Resources.Wizard_Import;
        public static String IndividualTestsCaption => Strings.Resources.Wizard_RunIndividualTests;

        public static String RunAllSuitesCaption => Strings.Resources.GUICODE_PS0_4;

        public static bool HasIndividualTestToolbar => true;

        public IList<TaskSuiteViewModel> Suites => _suites;

        public DiagnosticsActionType DiagnosticsAction
        {
            get { return _diagnosticsAction; }
            set
            {
                _diagnosticsAction = value;
                OnPropertyChanged(nameof(DiagnosticsAction));
                OnPropertyChanged(nameof(ScanSelected));
                OnPropertyChanged(nameof(ImportSelected));
                OnPropertyChanged(nameof(UpgradeScanSelected));
                // Setting these properties in this order matters. TestSelectionVisible recomputes
                // the enabled flag, then TestTreeVisible uses the new visibility and in turn
                // updates select-all visibility and the enabled flag again.
                TestSelectionVisible = _diagnosticsAction == DiagnosticsActionType.Scan;
                TestTreeVisible = TestSelectionVisible && TestSelectionChecked;
                IndividualTestsVisible = _diagnosticsAction == DiagnosticsActionType.IndividualTests;
            }
        }

        public bool TestSelectionVisible
        {
            get => _testSelectionVisible;
            set
            {
                _testSelectionVisible = value;
                OnPropertyChanged(nameof(TestSelectionVisible));
                SetTestScanForKnownDefectsEnabled();
            }
        }

        public bool IndividualTestsVisible
        {
            get => _individualTestsVisible;
            set
            {
                _individualTestsVisible = value;
                OnPropertyChanged(nameof(IndividualTestsVisible));
            }
        }

        public bool TestSelectionChecked
        {
            get => _testSelectionChecked;
            set
            {
                _testSelectionChecked = value;
                OnPropertyChanged(nameof(TestSelectionChecked));
                // Checking the box shows the tree only while selection itself is visible, that is,
                // in Scan mode.
                TestTreeVisible = TestSelectionVisible && TestSelectionChecked;
            }
        }

        public bool TestTreeVisible
        {
            get => _testTreeVisible;
            set
            {
                _testTreeVisible = value;
                OnPropertyChanged(nameof(TestTreeVisible));
                // Both dependent flags read _testTreeVisible, so they are recomputed after it is
                // stored.
                SetTestSelectDeselectAllVisible();
                SetTestScanForKnownDefectsEnabled();
            }
        }

        public bool TestSelectDeselectAllVisible
        {
            get => _testSelectDeselectAllVisible;
            set
            {
                _testSelectDeselectAllVisible = value;
                OnPropertyChanged(nameof(TestSelectDeselectAllVisible));
            }
        }

        public bool TestScanForKnownDefectsEnabled
        {
            get => _testScanForKnownDefectsEnabled;
            set
            {
                _testScanForKnownDefectsEnabled = value;
                OnPropertyChanged(nameof(TestScanForKnownDefectsEnabled));
            }
        }

        public bool TaskAreRunning
        {
            get => _taskAreRunning;
            set
            {
                _taskAreRunning = value;
                OnPropertyChanged(nameof(TaskAreRunning));
            }
        }

        public bool IsTestResult
        {
            get => _isTestResult;
            set
            {
                _isTestResult = value;
                OnPropertyChanged(nameof(IsTestResult));
            }
        }

        public bool UpgradeScanAvailable => _godViewModel.UpgradeScanAvailable;

        public bool UpgradeScanSelected => _diagnosticsAction == DiagnosticsActionType.UpgradeScan;

        public String SelectAllCommandText => Strings.Resources.Wizard_SelectAll;
        public String DeselectAllCommandText => Strings.Resources.Wizard_DeselectAll;

        /// <summary>
        /// UpgradeScan counts as a scan here, so views bound to ScanSelected treat both actions
        /// alike.
        /// </summary>
        public bool ScanSelected => (DiagnosticsActionType.Scan == _diagnosticsAction || _diagnosticsAction == DiagnosticsActionType.UpgradeScan);
        public bool ImportSelected => (DiagnosticsActionType.Import == _diagnosticsAction);

        /// <summary>
        /// Each read creates a new RelayCommand; the commands carry no state beyond the call they
        /// forward.
        /// </summary>
        public ICommand ImportResultsBasicCommand => new RelayCommand(anything => ImportResultsBasic());

        public ICommand ScanEnvironmentCommand => new RelayCommand(anything => ScanEnvironment());

        public ICommand SelectAllCommand => new RelayCommand(anything => SelectAllAction());

        public ICommand DeselectAllCommand => new RelayCommand(anything => DeselectAllAction());

        public ICommand ToggleTaskItemCommand => new RelayCommand(ToggleTaskItem);

        public object ActualNode
        {
            get { return _actualNode; }
            set
            {
                _actualNode = value;
                OnPropertyChanged(nameof(ActualNode));
            }
        }

        public ISuiteExecutionContext CurrentExecutionContext => GetContext();

        public bool ExportResultsVisible { get; private set; }

        public ICommand ExportResultsCommand => new RelayCommand(anything => ExportResults());

        public ICommand RunAllSuitesCommand => new RelayCommand(anything => RunAllSuites());

        private void ExportResults()
        {
            var saveFileDialog = new SaveFileDialog
            {
                Filter = "JSON Results|*.json",
                Title = "Export Results"
            };

            var result = saveFileDialog.ShowDialog();
            if (result != null && result.Value == true && !String.IsNullOrEmpty(saveFileDialog.FileName))
            {
                var cursor = System.Windows.Input.Mouse.OverrideCursor;
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                var resultFileName = saveFileDialog.FileName;
                // The HTML log sits beside the JSON file with the same base name, for example
                // C:\out\run.json gives C:\out\run.html.
                var logFileName = Path.Combine(Path.GetDirectoryName(resultFileName), Path.GetFileNameWithoutExtension(resultFileName) + ".html");
                DiagnosticEngine.ExportResults(_suites.Select(s=>s.Node).ToList(), new Tuple<string, string>(resultFileName, logFileName));

                System.Windows.Input.Mouse.OverrideCursor = cursor;
            }
        }

        private void RunAllSuites()
        {
            var environmentCriteria = new EnvironmentCriteria();
            foreach (var suite in Suites)
            {
                // Tasks that are still running are skipped, so they are neither reset nor
                // registered with the criteria.
                foreach (var task in suite.Tasks.Where(t => !t.IsOperationPending))
                {
                    // Single requires exactly one DiagnosticAttribute on the method and throws
                    // otherwise. Its EnabledByDefault value resets both the task's ShouldExecute
                    // and its node's default, discarding any manual selection.
                    var attr = (DiagnosticAttribute)task.Node.DiagnosticMethod.GetCustomAttributes(typeof(DiagnosticAttribute), true).Single();
                    task.ShouldExecute = task.Node.EnabledByDefault = attr.EnabledByDefault;
                    environmentCriteria.Register(task.Node);
                }
            }

            // Suites are ordered by the criteria's order for their suite type name, highest first,
            // and _suites is replaced so that Suites below and any later command see the new
            // order.
            _suites = _suites.OrderByDescending(s => environmentCriteria.GetOrderFor(s.Node.DiagnosticSuite.GetType().ToString())).ToList();

            // The context is read once and shared by every suite in this run.
            var executionContext = CurrentExecutionContext;
            //execute tasks
            foreach (var suite in Suites)
            {
                suite.RunSuite(executionContext, environmentCriteria);
            }
        }

        private void ToggleTaskItem(object target)
        {
            var t = target as TaskViewModel;
            if (t != null)
            {
                t.ShouldExecute = !t.ShouldExecute;
            }

            var p = target as TaskSuiteViewModel;
            if (p != null)
            {
                // Any value other than true becomes true, and true becomes false.
                p.ShouldExecute = p.ShouldExecute != true;
            }
        }

        private void ImportResultsBasic()
        {
            // The command does nothing unless Import is the chosen action. The import passes a
            // null context and the chosen file name to the progress view model.
            if (_diagnosticsAction == DiagnosticsActionType.Import)
            {
                string saveFileName = null;
                if (GetImportFileName(out saveFileName))
                {
                    var progress = new ProgressViewModel(_diagnosticsAction, _suites, null, saveFileName, _godViewModel);
                    progress.RunAction();
                }
            }
        }

        private void ScanEnvironment()
        {
            if (DiagnosticsActionType.Scan == _diagnosticsAction || _diagnosticsAction == DiagnosticsActionType.UpgradeScan)
            {
                // Every node in the unfiltered list is reset, including nodes not shown on this
                // page, before suites are chosen.
                ResetAllSuites();

                ISuiteExecutionContext context;
                IList<TaskSuiteViewModel> suites;
                GetSuites(out context, out suites);

                //enable all suites
                if (!_testSelectionChecked)
                {
                    // Without custom selection checked, every suite runs; with it checked, the
                    // user's per-suite choices are kept.
                    foreach (var suite in suites)
                    {
                        suite.ShouldExecute = true;
                    }
                }

                // Scan and upgrade scans pass no file name, unlike import.
                var progress = new ProgressViewModel(_diagnosticsAction, suites, context, null, _godViewModel);
                progress.RunAction();
            }
        }

        private void ResetAllSuites()
        {
            foreach (var suite in _godViewModel.AllDiagnosticSuites)
            {
                foreach (var task in suite.DiagnosticNodes)
                {
                    task.Reset();
                }
            }
        }

        private void GetSuites(out ISuiteExecutionContext context, out IList<TaskSuiteViewModel> suites)
        {
            context = GetContext();
            if (DiagnosticsActionType.Scan == _diagnosticsAction)
            {
                suites = _suites;
            }
            else if (_diagnosticsAction == DiagnosticsActionType.UpgradeScan)
            {
                // For an upgrade scan, the unfiltered list is re-filtered against the upgrade
                // context into new view models. These are not the page's own _suites, so this page
                // does not subscribe to their property changes.
                suites = new DiagnosticSelector().FilterDiagnosticNodes(_godViewModel.AllDiagnosticSuites, context).Select(s => new TaskSuiteViewModel(new TaskSuiteModel(s))).ToList();
            }
            else
            {
                // Only Scan and UpgradeScan are handled; ScanEnvironment calls this only for those
                // two actions.
                throw new NotSupportedException();
            }
        }

        private ISuiteExecutionContext GetContext()
        {
            if (DiagnosticsActionType.Scan == _diagnosticsAction)
            {
                return _godViewModel.DefaultExecutionContext;
            }

            if (_diagnosticsAction == DiagnosticsActionType.UpgradeScan)
            {
                // This branch reads UpgradeSuiteOptions, which the constructor creates only when
                // an upgrade scan is available.
                return UpgradeSuiteOptions.GetExecutionContext();
            }

            return _godViewModel.DefaultExecutionContext;
        }

        private void SelectAllAction()
        {
            foreach (var suite in _suites)
            {
                suite.ShouldExecute = true;
            }
        }

        private void DeselectAllAction()
        {
            foreach (var suite in _suites)
            {
                suite.ShouldExecute = false;
            }
        }

        private bool GetImportFileName(out string importFileName)
        {
            var nextStep = false;
            importFileName = null;

            var openFileDialog = new OpenFileDialog
            {
                Filter = "JSON Results|*.json"
            };

            // ShowDialog returns a nullable bool; only an explicit true, the user confirming a
            // file, lets the import proceed.
            var result = openFileDialog.ShowDialog();
            if (result != null && result.Value == true)
            {
                importFileName = openFileDialog.FileName;
                nextStep = true;
            }

            return nextStep;
        }
    }
}
