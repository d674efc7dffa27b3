/*
 * Backs the results page shown after diagnostic suites have run or results have been imported. The
 * constructor wraps each suite node in a TaskSuiteViewModel and then sorts the diagnostic nodes of
 * those suites into a known-issue collection and a possible-issue collection. Preflight criteria
 * are used when IsUpgradeScenario or IsFreshScenario holds, and general criteria otherwise. The
 * captions and the next-step hint are derived from those two collections and from the scenario of
 * the execution context. Commands close the main window, export results to a JSON file with a
 * sibling HTML file, toggle the tree view, or skip every suite and return the owning view model to
 * the first page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using ValteMex.Orion.ActiveDiagnostics.Engine;
using ValteMex.Orion.ActiveDiagnostics.Model;
using ExecutionContext = ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using Resources = ValteMex.Orion.ActiveDiagnostics.Strings.Resources;
using System.IO;
using ValteMex.Diagnostics.ViewModel;

namespace ValteMex.Orion.ActiveDiagnostics.ViewModel
{
	internal class OutcomeViewModel : ViewModelBase
	{
		private readonly ViewModelBase _firstPage;
		private readonly ActiveDiagnosticsViewModel _godViewModel;
		private readonly IList<TaskSuiteViewModel> _suites;

		private readonly ObservableCollection<ICustomerIssue> _issues = new ObservableCollection<ICustomerIssue>();

		private readonly ObservableCollection<ICustomerIssue> _possibleIssues = new ObservableCollection<ICustomerIssue>();
		private readonly ExecutionContext.ISuiteExecutionContext _context;

		private object _actualNode;
		private bool _isTreeView;

		public OutcomeViewModel(IList<IDiagnosticSuiteNode> suites, ActiveDiagnosticsViewModel godViewModel, ExecutionContext.ISuiteExecutionContext context, ViewModelBase firstPageViewModel)
		{
			// The suites are wrapped once here, and later refreshes and exports read the Node of
			// these same view models.
			_suites = suites.Select(s => new TaskSuiteViewModel(new TaskSuiteModel(s))).ToList();
			_godViewModel = godViewModel;
			_context = context;
			_firstPage = firstPageViewModel;

			RefreshIssuesFromResults();

			// This is set once and never raised through OnPropertyChanged, so export stays hidden
			// for the page's lifetime when results were imported.
			ExportResultsVisible = !IsResultsImport;
		}

		public string DiagnosticsSuccessCaption => IsResultsImport ? Resources.Wizard_ImportSuccessCaption : Resources.Wizard_ScanSuccessCaption;

		/// <summary>
		/// Known issues are checked before possible issues, so a single known issue blocks the
		/// upgrade even if possible issues also exist. Outside the upgrade scenario the
		/// nothing-found caption is returned; ShowNextStepHint only displays it when both
		/// collections are empty.
		/// </summary>
		public string NextStepHintCaption
		{
			get
			{
				if (IsUpgradeScenario)
				{
					if (IssuesFound)
					{
						return Resources.Wizard_Upgrade_Not_Allowed_Caption;
					}
					if (PossibleIssuesFound)
					{
						return
							$"{Resources.Wizard_Upgrade_Allowed_Caption}{Environment.NewLine}{Resources.Wizard_Upgrade_Allowed_Possible_Issues_Explanation}";
					}
					return Resources.Wizard_Upgrade_Allowed_Caption;
				}
				return Resources.Wizard_Issues_NothingFound;
			}
		}

		public static string KnownIssuesCaption => Resources.Wizard_KnownIssuesCaption;

		public static string PossibleIssuesCaption => Resources.Wizard_PossibleIssuesCaption;

		public static string TitleHeader => Resources.Wizard_Issues_TitleHeader;

		public static string KbHeader => Resources.Wizard_Issues_KbHeader;

		public static string DescriptionHeader => Resources.Wizard_Issues_DescriptionHeader;

		public static string ResolutionHeader => Resources.Wizard_Issues_ResolutionHeader;

		public static string ResultHeader => Resources.Wizard_Issues_ResultHeader;

		public static string UnknownExplanation => Resources.LIBCODE_YM0_30;

		public static string DurationHeader => Resources.Wizard_Issues_DurationHeader;

		public static string ChildResultsCountHeader => Resources.Wizard_Issues_ChildResultsCountHeader;

		public static string DiscoveredHeader => Resources.Wizard_Issues_DiscoveredHeader;

		public static string ExpandHint => Resources.Wizard_Issues_ExpandHint;

		public static string ExportResultsCommandCaption => Resources.Wizard_ExportResultsCommandCaption;

		public static string ExitCommandCaption => Resources.Wizard_ExitCommandCaption;

		public static string SeeKbTextPrefix => Resources.Wizard_SeeKbTextPrefix;

		public static string SeeKbTextSuffix => Resources.Wizard_SeeKbTextSuffix;

		public static string ReturnToStartPageCommandCaption => Resources.Wizard_ReturnToStartPageCommandCaption;

		public static bool HasIndividualTestToolbar => false;

		public IList<ICustomerIssue> Issues => _issues;

		public IList<TaskSuiteViewModel> Suites => _suites;

		public ExecutionContext.ISuiteExecutionContext CurrentExecutionContext => _context;

		public object ActualNode
		{
			get { return _actualNode; }
			set
			{
				_actualNode = value;
				OnPropertyChanged("ActualNode");
			}
		}

		public bool IsTreeView
		{
			get { return _isTreeView; }
			set
			{
				_isTreeView = value;
				OnPropertyChanged("IsTreeView");
				OnPropertyChanged("SwitchViewCaption");
			}
		}

		public string SwitchViewCaption => IsTreeView ? Resources.Wizard_Results_ShowNormalView : Resources.Wizard_Results_ShowAdvancedView;

		/// <summary>
		/// The upgrade case needs both the availability flag and the Upgrade scenario. A null
		/// context counts as neither upgrade nor fresh, so PopulateIssues falls back to the general
		/// filters.
		/// </summary>
		public bool IsUpgradeScenario => _godViewModel.UpgradeScanAvailable && _context != null && _context.Scenario == ExecutionContext.SuiteExecutionScenario.Upgrade;

		public bool IsFreshScenario => _context != null && _context.Scenario == ExecutionContext.SuiteExecutionScenario.Fresh;

		/// <summary>
		/// For example, a fresh scan with one possible issue gives false, while an upgrade scan
		/// always shows the hint.
		/// </summary>
		public bool ShowNextStepHint => IsUpgradeScenario || (!IssuesFound && !PossibleIssuesFound);

		public bool IssuesFound => _issues.Any();

		public IList<ICustomerIssue> PossibleIssues => _possibleIssues;

		public bool PossibleIssuesFound => _possibleIssues.Any();

		/// <summary>
		/// Each command property builds a new RelayCommand every time it is read.
		/// </summary>
		public ICommand ExitCommand => new RelayCommand(anything => { Application.Current.MainWindow.Close(); });

		public ICommand ExportResultsCommand => new RelayCommand(anything => { ExportResults(); });

		public ICommand RunAllSuitesCommand => null;

		public bool IsTestResult => _context != null;

		public ICommand ReturnToStartPageCommand => new RelayCommand(ReturnToStartPage);

		public ICommand ToggleViewModeCommand => new RelayCommand(ToggleViewMode);

		public bool ExportResultsVisible { get; private set; }

		/// <summary>
		/// This is true when no diagnostic node in any suite has a DiagnosticMethod, which includes
		/// having no suites or no nodes at all.
		/// </summary>
		private bool IsResultsImport => !_suites.Select(s => s.Node).Any(s => s.DiagnosticNodes.Any(n => n.DiagnosticMethod != null));

		/// <summary>
		/// The bound collection instance is cleared and refilled rather than replaced, so views
		/// bound to Issues or PossibleIssues keep receiving change notifications.
		/// </summary>
		private static void UpdateIssueCollection(ObservableCollection<ICustomerIssue> collection, IEnumerable<ICustomerIssue> content)
		{
			collection.Clear();
			foreach (var i in content)
			{
				collection.Add(i);
			}
		}

		private void RefreshIssuesFromResults()
		{
			// One CustomerIssue is created for each diagnostic node, paired with its suite node. A
			// node that matches neither filter in PopulateIssues appears in neither list.
			var allIssues = _suites.Select(s => s.Node).SelectMany(s => s.DiagnosticNodes.Select(n => new CustomerIssue(n, s))).ToList();

			PopulateIssues(allIssues);
			// These properties are computed from the collections, so they must be raised
			// explicitly after the collections change.
			OnPropertyChanged("IssuesFound");
			OnPropertyChanged("PossibleIssuesFound");
			OnPropertyChanged("ShowNextStepHint");
		}

		private void PopulateIssues(List<CustomerIssue> allIssues)
		{
			if (!IsUpgradeScenario && !IsFreshScenario)
			{
				UpdateIssueCollection(_issues, allIssues.Where(i => i.IsKnownIssue));
				UpdateIssueCollection(_possibleIssues, allIssues.Where(i => i.IsPossibleIssue));
			}
			else
			{
				UpdateIssueCollection(_issues, allIssues.Where(i => i.IsKnownPreflightIssue));
				UpdateIssueCollection(_possibleIssues, allIssues.Where(i => i.IsPossiblePreflightIssue));
			}
		}

		private void ExportResults()
		{
			var sfd = new SaveFileDialog
			{
				Filter = "JSON Results|*.json",
				Title = "Export Results"
			};
			var showDialog = sfd.ShowDialog();
			// ShowDialog returns a nullable bool, and only an explicit true with a non-empty file
			// name continues to the export.
			if (showDialog.HasValue && showDialog.Value && !string.IsNullOrEmpty(sfd.FileName))
			{
				// The wait cursor is restored through Dispose even if the export throws.
				using (new WaitCursor())
				{
					string fileName = sfd.FileName;
					// The HTML report sits beside the JSON file, so C:\out\run.json also produces
					// C:\out\run.html.
					string htmlFileName = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + ".html");

					DiagnosticEngine.ExportResults(_suites.Select(s => s.Node).ToList(), new Tuple<string, string>(fileName, htmlFileName));
				}
			}
		}


		/// <summary>
		/// Any existing override cursor, including null, is saved and put back on Dispose.
		/// </summary>
		private class WaitCursor : IDisposable
		{
			private readonly Cursor _previousCursor;

			public WaitCursor()
			{
				_previousCursor = Mouse.OverrideCursor;

				Mouse.OverrideCursor = Cursors.Wait;
			}

			public void Dispose()
			{
				Mouse.OverrideCursor = _previousCursor;
			}
		}

		private void ToggleViewMode()
		{
			// Issues are rebuilt from the live results only when switching from the tree view back
			// to the normal view, and never for imported results.
			if (!IsResultsImport && IsTreeView)
			{
				RefreshIssuesFromResults();
			}
			IsTreeView = !IsTreeView;
		}

		private void ReturnToStartPage()
		{
			// Every suite is skipped before the owning view model switches back to the first page.
			foreach (var suite in _suites)
			{
				suite.SkipSuite();
			}
			_godViewModel.CurrentPage = _firstPage;
		}
	}
}
