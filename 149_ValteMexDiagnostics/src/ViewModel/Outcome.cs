/*
 * Presents the result page after a collection run, reading the output archive path from the
 * DiagnosticsCollector it is given. It reports the archive's file name and a rounded size, and
 * exposes commands that open Explorer on the file, close the main window, open a dialog to send
 * the file, or start the system handler for two fixed web addresses. GatherInfo must be called
 * before a view reads SizeInfo, because it is the only place SizeInfo is set. It then queues
 * SearchForKnownIssues on a thread-pool thread, which sets both analysis flags to false and raises
 * a change notification for IssuesAnalyzed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Extensions.Logging;
using ValteMex.Diagnostics.View;
using ValteMex.Pluggability.IoC;
using Strings = ValteMex.Diags.Strings;

namespace ValteMex.Diagnostics.ViewModel
{
    internal class Outcome : ViewModelBase
    {
        /// <summary>
        /// Shared collector whose FileName, the engine's output zip path, is read by every
        /// file-related member here.
        /// </summary>
        private readonly DiagnosticsCollector _godViewModel;
        /// <summary>
        /// Backing field for IssueAnalysisProgress, kept so that its setter can raise a change
        /// notification.
        /// </summary>
        private bool _issueAnalysisProgress;
        private static readonly ILogger Log = Installer.GetLogger<Outcome>();
        public Outcome(DiagnosticsCollector godViewModel)
        {
            _godViewModel = godViewModel;
        }

        public static string NextStepsCaption { get { return Strings.Resources.Diagnostics_Outview_NextSteps_Caption; } }

        public static string NextStepsText { get { return Strings.Resources.Diagnostics_Outview_NextSteps_Detail; } }

        public static string HasSupportCaseText { get { return Strings.Resources.Diagnostics_Outview_Has_Support_Case; } }
        
        public static string NoSupportCaseText { get { return Strings.Resources.Diagnostics_Outview_No_Support_Case; } }

        public static string NotifySupportText { get { return Strings.Resources.Diagnostics_Outview_InformSupport_Caption; } }

        public static string CreateCaseWarning { get { return Strings.Resources.Diagnostics_Outview_Create_Support_Case; } }

        public static Uri WorkingWithSupportLink { get { return new Uri("https://support.example/Success_Center/Working_With_Support");  } }

        public static Uri CreateSupportTicketLink { get { return new Uri("https://www.tickets.example/"); } }

        public static string WorkingWithSupportText { get { return Strings.Resources.Diagnostics_Outview_Working_With_Support; } }

        public static string CreateSupportTicketText { get { return Strings.Resources.Diagnostics_Outview_Create_Support_Ticket; } }

        public static string TitleHeader { get { return Strings.Resources.Diagnostics_Issue_Table_Title_Column; } }

        public static string KbHeader { get { return Strings.Resources.Diagnostics_Issue_Table_KB_Column; } }

        public static string DescriptionHeader { get { return Strings.Resources.Diagnostics_Issue_Table_Description_Column; } }

        public static string ResolutionHeader { get { return Strings.Resources.Diagnostics_Issue_Table_Resolution_Header; } }

        public static string DiscoveredHeader { get { return Strings.Resources.Diagnostics_Issue_Table_Discovered_Column; } }

        public static string ExpandHint { get { return Strings.Resources.Diagnostics_Issue_Table_ExpandHint; } }

        public static string SeeKbTextPrefix { get { return Strings.Resources.Diagnostics_Issue_Table_SeeKbTextPrefix; } }

        public static string SeeKbTextSuffix { get { return Strings.Resources.Diagnostics_Issue_Table_SeeKbTextSuffix; } }

        /// <summary>
        /// Only the last path segment is shown, so a path ending in \Out\diag.zip is displayed as
        /// diag.zip.
        /// </summary>
        public string LocationInfo
        {
            get
            {
                return Path.GetFileName(_godViewModel.FileName);
            }
        }

        public string DiagnosticsSuccessCaption
        {
            get
            {
                return Strings.Resources.Diagnostics_Success_Text;
            }
        }

        public string OpenFileLocationCaption { get { return Strings.Resources.Diagnostics_Open_File_Location_Caption; } }
		
		public string FinishCommandCaption { get { return Strings.Resources.Diagnostics_Finish_Button; } }
        
        public string UploadCommandCaption { get { return Strings.Resources.Diagnostics_SendDiagnostics_Button; } }

        /// <summary>
        /// Assigned only by GatherInfo, so it stays null until that call.
        /// </summary>
        public string SizeInfo { get; private set; }

        public bool IssuesFound { get { return false; } }

        public bool IssuesAnalyzed { get; private set; }

        public static string IssueAnalysisProgressMessage
        {
            get
            {
                return Strings.Resources.Diagnostics_Outcome_Searching_for_issues_Message;
            }
        }

        public bool IssueAnalysisProgress
        {
            get { return _issueAnalysisProgress; }
            // The private setter raises PropertyChanged so that bound views refresh when the flag
            // changes.
            private set
            {
                _issueAnalysisProgress = value;
                base.OnPropertyChanged("IssueAnalysisProgress");
            }
        }

        /// <summary>
        /// Each read builds a new RelayCommand whose CanExecute is always true; the commands keep
        /// no state, so a fresh instance behaves the same as a cached one.
        /// </summary>
        public ICommand OpenFileLocationCommand
        {
            get
            {
                return new RelayCommand(anything =>
                {
                    ShowInFolder();
                });
            }
        }

        public ICommand ExitCommand
        {
            get
            {
                // Closes whatever window Application.Current.MainWindow refers to when the command
                // runs.
                return new RelayCommand(anything => { Application.Current.MainWindow.Close(); });
            }
        }

        public ICommand UploadCommand
        {
            get
            {
                return new RelayCommand(() =>
                    {
                        // The dialog receives the full output path, not just the file name, and
                        // ShowDialog blocks until the dialog is closed.
                        var sendDiagnosticsView = new SendDiagnosticsView(_godViewModel.FileName);
                        sendDiagnosticsView.ShowDialog();
                    }
                );
            }
        }

        public ICommand NavigateToWorkingWithSupport
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Starts the link's absolute URI as a process, so the system's registered
                    // handler for that address opens it.
                    Process.Start(new ProcessStartInfo(WorkingWithSupportLink.AbsoluteUri));
                });
            }
        }

        public ICommand CreateSupportTicket
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Process.Start(new ProcessStartInfo(CreateSupportTicketLink.AbsoluteUri));
                });
            }
        }

        public void GatherInfo()
        {
            // FileInfo.Length throws if the archive does not exist, so this requires the run to
            // have produced the file.
            var fileInfo = new FileInfo(_godViewModel.FileName);
            SizeInfo = GetSizeInfo(fileInfo.Length);
            // The dispatcher is captured here, on the calling thread, because
            // Dispatcher.CurrentDispatcher read on the pool thread would return a different
            // dispatcher.
            var dispatcher = Dispatcher.CurrentDispatcher;
            ThreadPool.QueueUserWorkItem(stateInfo =>
            {
                SearchForKnownIssues(dispatcher);
            });
        }

        /// <summary>
        /// Resets both flags; IssueAnalysisProgress notifies through its own setter, while
        /// IssuesAnalyzed is an auto-property and needs the explicit notification below.
        /// </summary>
        private void SearchForKnownIssues(Dispatcher dispatcher)
        {
            IssueAnalysisProgress = false;
            IssuesAnalyzed = false;
            // we do not have the capability to detect know issues yet
            OnPropertyChanged("IssuesAnalyzed");
        }

        /// <summary>
        /// Divides by 1024 with integer truncation until the value is under 1024 or the unit
        /// reaches GB. For example, 5,000,000 bytes becomes 4882 and then 4, giving MB; 1023 bytes
        /// stays at 1023 B; and 3 TB stops at 3072 GB.
        /// </summary>
        private static string GetSizeInfo(long fileSize)
        {
            string[] sizes = { "B", "KB", "MB", "GB" };
            int order = 0;
            while (fileSize >= 1024 && order < sizes.Length - 1)
            {
                order++;
                fileSize /= 1024;
            }

            // The resource format receives the truncated number as its first argument and the unit
            // as its second.
            return string.Format(Strings.Resources.Diagnostics_Size_Of_The_File_Message, fileSize, sizes[order]);
        }

        private void ShowInFolder()
        {
            // The /select switch makes Explorer open the containing folder with the archive
            // highlighted.
            Process.Start("explorer.exe", @"/select," + _godViewModel.FileName);
        }
    }
}
