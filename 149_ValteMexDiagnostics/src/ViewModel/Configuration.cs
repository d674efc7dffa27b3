/*
 * Backs the diagnostics configuration screen: it wraps the collector's task groups for display,
 * keeps counts of selected and unavailable tasks for the summary text, and forwards user choices
 * (target zip file, comments, attachments, log age limit) to the shared DiagnosticsCollector. Two
 * settings, the log age limit and whether to keep the task selection, are read from the
 * application's appSettings at construction and written back only when a run starts.
 * RunDiagnostics is the single path to collection: it confirms any overwrite, checks the issue
 * time, persists the selection through DataSelection, and then calls the collector.
 * DataSelection.LoadState is applied to the tasks during LoadGroups, so the saved selection is in
 * place before the screen shows.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using Microsoft.Extensions.Logging;
using ValteMex.Diagnostics.Extensions;
using Task = System.Threading.Tasks.Task;
using System.Windows.Input;
using System.IO;
using System.Collections.ObjectModel;
using System.Configuration;
using ValteMex.Pluggability.IoC;
using Strings = ValteMex.Diags.Strings;

namespace ValteMex.Diagnostics.ViewModel
{
   internal class Configuration : ViewModelBase
   {
      /// <summary>
      /// Fallback used when the config value cannot be parsed and as the lower bound when the
      /// stored number matches no option.
      /// </summary>
      private const int DefaultSkipLogFileDays = 5;
      private static readonly ILogger Log = Installer.GetLogger<Configuration>();
      /// <summary>
      /// Shared collector that owns the real FileName, Comments, Attachments, MaxLogDays and
      /// Groups; several properties here read and write through to it.
      /// </summary>
      private readonly DiagnosticsCollector _godViewModel;
      /// <summary>
      /// The nine choices offered in the log age combo box, built once per instance;
      /// GetLogSkipOption can only return one of these.
      /// </summary>
      private readonly List<ComboBoxDaysItem> _logSkipOptions = new List<int> { 0, 1, 2, 3, 4, 5, 10, 15, 30 }.Select(CreateComboBoxDaysItem).ToList();
      private int _taskCount;
      private ComboBoxDaysItem _logSkipOption;
      private int _selectedTasksCount;
      private int _unavailableTasksCount;
      private bool _advancedSettings;
      private bool _isAttachmentsSectionExpanded;
      private const string KeepDataSelectionConfigName = "KeepDataSelection";
      private const string SkipLogFilesOlderThanDaysConfigName = "SkipLogFilesOlderThanDays";

      public Configuration(DiagnosticsCollector godViewModel)
      {
         _godViewModel = godViewModel;
         LoadGroups();
         LogSkipOption = GetLogSkipOption();
         AttachmentsCollection = new ObservableCollection<string>();

         KeepDataSelection = ReadKeepDataSelectionValue();
         hasDateChanged = false;
         isInitial = true;

      }

      public String SkipOlderLogsCaption
      {
         get { return Strings.Resources.DIAGNCODE_VB1_6; }
      }

      public string QuickDataFiltersCaption
      {
         get { return Strings.Resources.Diagnostics_Quick_Data_Filters_Caption; }
      }

      public string SaveDiagnosticsToCaption
      {
         get { return Strings.Resources.Diagnostics_Save_Diagnostics_To_Caption; }
      }

      public string CommentsAndAttachmentsExpanderCaption
      {
         get { return Strings.Resources.Diagnostics_Comments_And_Attachments_Expander_Caption; }
      }

      public string CommentsCaption
      {
         get { return Strings.Resources.Diagnostics_Comments_Caption; }
      }

      public string CalendarCaption
      {
         get { return Strings.Resources.Diagnotics_Attachments_Calendar_Caption; }
      }

      public string AttachmentFilesCaption
      {
         get { return Strings.Resources.Diagnostics_Attachment_Files_Caption; }
      }

      public string AttachFilesButtonCaption
      {
         get { return Strings.Resources.Diagnostics_Attach_Files_Button_Caption; }
      }

      public string DeleteAttachedFilesButtonCaption
      {
         get { return Strings.Resources.Diagnostics_Delete_Attached_Files_Button_Caption; }
      }

      public string AdvancedOptionsCheckCaption
      {
         get { return Strings.Resources.Diagnostics_Advanced_Options_Check_Caption; }
      }

      public string StartDiagnostics
      {
         get { return Strings.Resources.Diagnostics_Start_Diagnostics; }
      }

      /// <summary>
      /// Always false, so whatever binds to it stays hidden.
      /// </summary>
      public bool ActiveDiagnosticsIsVisible
      {
         get { return false; }
      }

      #region Configure Tab

      public string BrowseCaption
      {
         get { return Strings.Resources.Diagnostics_Browse_Command_Caption; }
      }

      public string KeepDataSelectionCheckboxCaption
      {
         get { return Strings.Resources.Diagnostics_Keep_Data_Selection_Checkbox_Caption; }
      }

      /// <summary>
      /// Recomputed on each read from the cached counters; it changes only when
      /// group_PropertyChanged raises "Summary".
      /// </summary>
      public string Summary
      {
         get
         {
            // For example 7 of 10 tasks selected with 2 unavailable uses the three-argument text;
            // with no unavailable tasks the two-argument text is used.
            if (_unavailableTasksCount > 0)
               return string.Format(Strings.Resources.Diagnostics_Data_To_Be_Included_With_Unavailable_Label, _selectedTasksCount, _taskCount,
                                   _unavailableTasksCount);
            return string.Format(Strings.Resources.Diagnostics_Data_To_Be_Included_Label, _selectedTasksCount, _taskCount);
         }
      }

      public string AdviseMessage
      {
         get { return Strings.Resources.Diagnostics_Advise_Message; }
      }

      /// <summary>
      /// No value of its own: the setter writes to the collector and then notifies the view.
      /// </summary>
      public string FileName
      {
         get
         {
            return _godViewModel.FileName;
         }
         set
         {
            _godViewModel.FileName = value;
            OnPropertyChanged("FileName");
         }
      }

      public bool IsAttachmentsSectionExpanded
      {
         get
         {
            return _isAttachmentsSectionExpanded;
         }
         set
         {
            _isAttachmentsSectionExpanded = value;
            OnPropertyChanged("IsAttachmentsSectionExpanded");
         }
      }

      /// <summary>
      /// Passes straight to the collector and raises no change notification, so a view refreshes
      /// only on its own edits.
      /// </summary>
      public string Comments
      {
         get { return _godViewModel.Comments; }
         set { _godViewModel.Comments = value; }
      }

      private DateTime _issueDateTime;

      /// <summary>
      /// Together these make the setter ignore the first value assigned after construction: that
      /// assignment only sets hasDateChanged, and _issueDateTime stays at DateTime.MinValue.
      /// </summary>
      private bool hasDateChanged;
      private bool isInitial;

      /// <summary>
      /// While isInitial is true, RunDiagnostics does not add the issue time to Comments; only a
      /// second or later assignment clears it.
      /// </summary>
      public DateTime IssueDateTime
      {
         get { return _issueDateTime; }
         set
         {
            if (hasDateChanged)
            {
               this.isInitial = false;
               _issueDateTime = value;
               OnPropertyChanged("IssueDateTime");
            }
            hasDateChanged = true;

         }
      }

    public ObservableCollection<string> AttachmentsCollection { get; set; }

      /// <summary>
      /// Lazily creates the collector's list on first access, so callers never see null; it is kept
      /// in step with AttachmentsCollection by the add and delete handlers.
      /// </summary>
      private IList<string> Attachments
      {
         get
         {
            return _godViewModel.Attachments ?? (_godViewModel.Attachments = new List<string>());
         }
      }

      public bool AdvancedSettings
      {
         get { return _advancedSettings; }
         set
         {
            _advancedSettings = value;
            OnPropertyChanged("AdvancedSettings");
         }
      }

      public IList<ComboBoxDaysItem> LogSkipOptions {get { return _logSkipOptions; }}

      /// <summary>
      /// Setting the option immediately updates the collector's MaxLogDays; the value is written to
      /// the config file only when a run starts.
      /// </summary>
      public ComboBoxDaysItem LogSkipOption
      {
         get { return _logSkipOption; }
         set
         {
            _logSkipOption = value;
            _godViewModel.MaxLogDays = _logSkipOption.Days;
         }
      }

      /// <summary>
      /// Each read creates a new RelayCommand; the commands hold no state, so a fresh instance per
      /// read behaves the same.
      /// </summary>
      public ICommand SelectFileCommand
      {
         get { return new RelayCommand(anything => GetTargetFileName()); }
      }

      public ICommand SelectAttachmentCommand
      {
         get { return new RelayCommand(AttachFiles); }
      }

      public ICommand DeleteSelectedAttachmentsCommand
      {
         get { return new RelayCommand(DeleteSelectedAttachments); }
      }

      public ICommand CollectDiagnosticsCommand
      {
         get { return new RelayCommand(anything => RunDiagnostics()); }
      }

      public ICommand ToggleTaskItemCommand
      {
         get { return new RelayCommand(ToggleTaskItem); }
      }

      /// <summary>
      /// Rebuilds the group wrappers from the collector and subscribes to each so selection changes
      /// update Summary.
      /// </summary>
      internal void LoadGroups()
      {
         Groups = _godViewModel.Groups.Select(g => new TaskGroupViewModel(g)).ToList();
         foreach (var group in Groups)
            group.PropertyChanged += group_PropertyChanged;
         // Total task count across all groups; it is not recalculated after this point.
         _taskCount = Groups.SelectMany(g => g.Tasks).Count();
         CountActiveTasks();
         // Aggregate with seed 0 gives 0 when there are no groups.
         _unavailableTasksCount = Groups.Select(g => g.Tasks.Count(t => !t.EnabledOnThisPlatform)).Aggregate(0, (a, b) => a + b);

         Categories = GetCategories();
         // Applied after the counters are computed; _selectedTasksCount is refreshed afterwards
         // only when a group raises ActiveTasksCount.
         DataSelection.LoadState(Groups.SelectMany(g => g.Tasks));
      }

      /// <summary>
      /// Accepts either a single task or a container; a target of any other type is ignored.
      /// </summary>
      private void ToggleTaskItem(object target)
      {
         var control = target as TaskViewModel;
         if (control != null)
         {
            control.ShouldExecute = !control.ShouldExecute;
         }
         var container = target as TaskContainerViewModel;
         if (container != null)
         {
            // Anything other than true becomes true, and true becomes false.
            container.ShouldExecute = container.ShouldExecute != true;
         }
      }

      #endregion Configure Tab

      #region Common Properties

      public IList<TaskGroupViewModel> Groups { get; private set; }
      public IList<TaskCategoryViewModel> Categories { get; private set; }
      public bool KeepDataSelection { get; set; }

      #endregion


      /// <summary>
      /// Three outcomes: overwrite declined returns silently, an issue time not earlier than now
      /// shows the date error, otherwise the selection and settings are saved and collection
      /// starts.
      /// </summary>
      private void RunDiagnostics()
      {
         if (!File.Exists(FileName) || ConfirmFileOverwrite())
         {

            // Only an issue time earlier than now lets collection start. A time that is not in the
            // past falls through to the date error dialog below.
            if (IssueDateTime < DateTime.Now)
            {
               // Keeping the selection writes the checked tasks to the state file; otherwise the
               // file is removed so the next load starts with every task left as it is.
               if (KeepDataSelection)
                  DataSelection.SaveState(Groups.SelectMany(g => g.Tasks));
               else
                  DataSelection.ResetState();

               // Both settings are written only here, so changes made on the screen are lost if no
               // run is started.
               SaveKeepDataSelectionValue();
               SaveSkipLogFilesOlderThanDaysValue();
               // Appends to the collector's Comments, so the issue time becomes part of the
               // collected text.
               if (!this.isInitial)
                  Comments += Environment.NewLine + Strings.Resources.Diagnotics_Issue_Time_Text + IssueDateTime;

               _godViewModel.CollectDiagnostics();
               return;
            }
         }
         else
            return;
         // Reached only when the file check passed but the issue time was not in the past.
         MessageBox.Show(Strings.Resources.Diagnostics_Date_Error_Dialog_Message, Strings.Resources.Diagnostics_Date_Error_Dialog_Caption, MessageBoxButton.OK, MessageBoxImage.Hand);
      }

      /// <summary>
      /// Exact match on the stored number, else the first option with at least five days; a stored
      /// 7 has no entry and yields the 5-day option, a stored 10 yields 10.
      /// </summary>
      private ComboBoxDaysItem GetLogSkipOption()
      {
         var days = ReadSkipLogFilesOlderThanDaysValue();
         var option = _logSkipOptions.FirstOrDefault(o => o.Days == days);

         if (option == null)
            option = _logSkipOptions.First(o => o.Days >= DefaultSkipLogFileDays);

         return option;
      }

      private static int ReadSkipLogFilesOlderThanDaysValue()
      {
         try
         {
            // A missing key gives null, and int.Parse then throws, so both a missing and a
            // non-numeric value fall back to five days.
            return int.Parse(ConfigurationManager.AppSettings[SkipLogFilesOlderThanDaysConfigName]);
         }
         catch (Exception ex)
         {
            Log.LogError("Cannot parse value of " + SkipLogFilesOlderThanDaysConfigName +
                                    " from config, using default one. Error: " + ex);
            return DefaultSkipLogFileDays;
         }
      }

      private void SaveSkipLogFilesOlderThanDaysValue()
      {
         try
         {
            var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // If the key is absent from the config file the indexer returns null, the assignment
            // throws, and the error is only logged.
            configFile.AppSettings.Settings[SkipLogFilesOlderThanDaysConfigName].Value = LogSkipOption.Days.ToString();
            // Modified mode writes only changed settings back to the executable's config file.
            configFile.Save(ConfigurationSaveMode.Modified);
         }
         catch (Exception ex)
         {
            Log.LogError("Cannot save value of " + SkipLogFilesOlderThanDaysConfigName +
                                    " to config file. Error: " + ex);
         }
      }

      /// <summary>
      /// Missing or unparsable values mean the selection is not kept; bool.Parse accepts "true" or
      /// "false" in any case.
      /// </summary>
      private static bool ReadKeepDataSelectionValue()
      {
         try
         {
            return bool.Parse(ConfigurationManager.AppSettings[KeepDataSelectionConfigName]);
         }
         catch (Exception ex)
         {
            Log.LogError("Cannot parse value of " + KeepDataSelectionConfigName +
                                    " from config, using default one. Error: " + ex);
            return false;
         }
      }

      /// <summary>
      /// Same write pattern as the log-days setting, including the logged failure when the key does
      /// not exist.
      /// </summary>
      private void SaveKeepDataSelectionValue()
      {
         try
         {
            var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            configFile.AppSettings.Settings[KeepDataSelectionConfigName].Value = KeepDataSelection.ToString();
            configFile.Save(ConfigurationSaveMode.Modified);
         }
         catch (Exception ex)
         {
            Log.LogError("Cannot save value of " + KeepDataSelectionConfigName +
                                    " to config file. Error: " + ex);
         }
      }


      private bool ConfirmFileOverwrite()
      {
         var saveResult = MessageBox.Show(Application.Current.MainWindow,
                                       string.Format(Strings.Resources.Diagnostics_Confirm_Overwrite_File_Question, FileName),
                                       Strings.Resources.Diagnostics_Confirm_Overwrite_File_Dialog_Title,
                                       MessageBoxButton.YesNo, MessageBoxImage.Warning);

         // Only an explicit Yes allows overwriting; No or closing the dialog cancels the run.
         return saveResult == MessageBoxResult.Yes;
      }

      /// <summary>
      /// Starts the dialog in the folder of the current target and changes FileName only when the
      /// user confirms.
      /// </summary>
      private void GetTargetFileName()
      {
         var targetFile = new SaveFileDialog
                         {
                            DefaultExt = "zip",
                            Filter = "Zip Files (*.zip)|*.zip|All Files (*.*)|*.*",
                            InitialDirectory = Path.GetDirectoryName(FileName),
                            FileName = FileName
                         };
         bool? dlgResult = targetFile.ShowDialog();
         // ShowDialog returns null or false on cancel, leaving the current file name unchanged.
         if (dlgResult.HasValue && dlgResult.Value)
            FileName = targetFile.FileName;
      }

      /// <summary>
      /// Adds each picked file to both the displayed list and the collector's list, skipping names
      /// already in either.
      /// </summary>
      private void AttachFiles()
      {
         var inputFile = new OpenFileDialog
                         {
                            Multiselect = true,
                            Filter = "All Files (*.*)|*.*",
                            InitialDirectory = Path.GetDirectoryName(FileName),
                            FileName = FileName
                         };
         bool? dlgResult = inputFile.ShowDialog();
         if (dlgResult.HasValue && dlgResult.Value)
         {
            // The duplicate check compares full paths as exact strings, so the same file picked
            // twice is added once.
            foreach (var fileName in inputFile.FileNames.Where(n => !AttachmentsCollection.Contains(n) && !Attachments.Contains(n)))
            {
               AttachmentsCollection.Add(fileName);
               Attachments.Add(fileName);
            }
         }
      }

      /// <summary>
      /// Expects the view's selected items as a non-generic list of strings; null or an empty
      /// selection does nothing.
      /// </summary>
      private void DeleteSelectedAttachments(object attachments)
      {
         var selectedAttachments = attachments as System.Collections.IList;
         if (selectedAttachments == null || selectedAttachments.Count == 0)
            return;

         // The selection is copied first so that removing items from the bound collection cannot
         // change the list being enumerated.
         foreach (var attachment in selectedAttachments.Cast<string>().ToArray())
         {
            AttachmentsCollection.Remove(attachment);
            Attachments.Remove(attachment);
         }
      }

      /// <summary>
      /// A task with several categories appears under each of them; categories are sorted by
      /// description.
      /// </summary>
      private List<TaskCategoryViewModel> GetCategories()
      {
         var categories = Groups
            .SelectMany(g => g.Tasks)
            .SelectMany(t => t.CategoryNames.Select(c => new Tuple<string, TaskViewModel>(c, t)))
            .GroupBy(t => t.Item1)
            .Select(g => new TaskCategoryViewModel(g.Key, g.Select(i => i.Item2)))
            .OrderBy(c => c.Description)
            .ToList();

         // Tasks with no category names are gathered separately so they still appear somewhere.
         var rest = Groups
            .SelectMany(g => g.Tasks)
            .Where(t => t.CategoryNames.Count == 0)
            .ToList();

         // The uncategorized group is appended after sorting, so it is always last; for tasks A in
         // X and Y and B with none the result is X, Y, then the uncategorized group holding B.
         if (rest.Any())
            categories.Add(new TaskCategoryViewModel(Strings.Resources.Diagnostics_Category_Without_Category, rest));

         return categories;
      }

      /// <summary>
      /// Only ActiveTasksCount matters here; other group property changes are ignored.
      /// </summary>
      private void group_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         if (e.PropertyName == "ActiveTasksCount")
         {
            CountActiveTasks();
            OnPropertyChanged("Summary");
         }
      }

      /// <summary>
      /// Sums tasks marked to execute across all groups; an empty group list gives 0.
      /// </summary>
      private void CountActiveTasks()
      {
         _selectedTasksCount = Groups.Select(g => g.Tasks.Count(t => t.ShouldExecute)).Aggregate(0, (a, b) => a + b);
      }


      /// <summary>
      /// Builds the combo box text: 1 uses its own singular string, every other value, including 0,
      /// is formatted with the number in the current UI culture.
      /// </summary>
      private static ComboBoxDaysItem CreateComboBoxDaysItem(int days)
      {
         var value = days == 1
                        ? Strings.Resources.DIAGNCODE_VB1_7
                        : string.Format(System.Globalization.CultureInfo.CurrentUICulture,Strings.Resources.DIAGNCODE_VB1_8, days);
         return new ComboBoxDaysItem(days, value);
      }
   }
}
