using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using ValteMex.Diagnostics.Extensions;
using ValteMex.Diagnostics.Tasks.Extension;
using ValteMex.Diags.Extensions.Common;
using ValteMex.Pluggability.IoC;
using Strings = ValteMex.Diags.Strings;

namespace ValteMex.Diagnostics.ViewModel
{
    /// <summary>
    /// Root view model shared by every page. It owns the engine and re-raises its events, so pages
    /// subscribe here instead of to the engine. Dispose cancels a running Progress page before it
    /// disposes the engine.
    /// </summary>
    internal class DiagnosticsCollector : ViewModelBase, IDisposable
    {
        private const string CommentsFileName = "Comments.txt";
        private const string ActiveDiagnosticsLauncherName = "ValteMex.Orion.ActiveDiagnostics.Launcher.exe";
        private readonly DiagnosticsEngine _engine;
        private ViewModelBase _currentPage;
        private readonly string _activeDiagnosticsInstallerPath = Environment.ExpandEnvironmentVariables(@"%ALLUSERSPROFILE%\Application Data\ValteMex\Installers\ValteMexActiveDiagnostics.msi");
        private static readonly ILogger Log = Installer.GetLogger<DiagnosticsCollector>();

        /// <summary>
        /// Leaves _engine unset, so only members that never touch _engine can be used on an
        /// instance built this way.
        /// </summary>
        public DiagnosticsCollector()
        {
        }

        public DiagnosticsCollector(DiagnosticsEngine engine)
            : this()
        {
            _engine = engine;
            MaxLogDays = 5;

            _currentPage = new Configuration(this);

            _engine.RunTasksStatusChanged += engine_RunTasksStatusChanged;
            // This event is static on ZipArchiveBase, so the subscription is not tied to _engine.
            ZipArchiveBase.EngineRunStoringStatusChanged += Task_EngineRunStoringStatusChanged;
        }

        /// <summary>
        /// Returns the current page only when its type name equals the index, such as
        /// Item[Progress], and null otherwise. A binding per page therefore shows that page only
        /// while it is current.
        /// </summary>
        public ViewModelBase this[string name]
        {
            get { return (_currentPage == null) || (_currentPage.GetType().Name != name) ? null : _currentPage; }
        }

        public ViewModelBase CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                // "Item[]" tells WPF that every indexer value changed, so each per-page binding
                // re-evaluates when the page switches.
                OnPropertyChanged("Item[]");
            }
        }

        public IList<ITaskGroup> Groups { get { return _engine.Groups; } }

        public string WindowTitle { get { return Strings.Resources.DIAGNCODE_VB1_1; } }

        public string WindowCaption { get { return Strings.Resources.Diagnostics_Window_Caption; } }

        public event EventHandler<RunTasksStatusChangedEventArgs> EngineRunTasksStatusChanged;

        public event EventHandler<StoringFileStatusChangedEventArgs> EngineStoringFileStatusChanged;

        public string FileName
        {
            get { return _engine.OutputZipFile; }
            set { _engine.OutputZipFile = value; }
        }

        public string Comments { get; set; }

        public IList<string> Attachments { get; set; }

        public int MaxLogDays { get; set; }

        public void ReloadTasks()
        {
            _engine.LoadAllGroups();
            CurrentPage = new Configuration(this);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Cancels first, which aborts and joins the engine thread, so the engine is not
                // disposed while its tasks still run.
                if (_currentPage is Progress progress)
                {
                    progress.CancelCommand.Execute(null);
                }

                _engine.Dispose();
            }
        }

        private void engine_RunTasksStatusChanged(object sender, RunTasksStatusChangedEventArgs e)
        {
            if (EngineRunTasksStatusChanged != null)
            {
                EngineRunTasksStatusChanged(sender, e);
            }
        }

        private void Task_EngineRunStoringStatusChanged(object sender, StoringFileStatusChangedEventArgs e)
        {
            if (EngineStoringFileStatusChanged != null)
            {
                EngineStoringFileStatusChanged(sender, e);
            }
        }

        public void CollectDiagnostics()
        {
            Progress progress = new Progress(this);
            progress.Run();
        }

        public void StartEngine()
        {
            // Runs synchronously on the calling thread; Progress calls it on its own dedicated
            // thread. The attachment group is null when there is nothing to attach or building it
            // failed.
            _engine.RunTasks(MaxLogDays, GetAttachmentsTaskGroup());
        }

        /// <summary>
        /// Create a Comments.txt file in the temp folder
        /// to store the user Comments sent from the UI.
        /// </summary>
        /// <returns>The fully qualified path of the comments file.  This file will be used as an attachment and included in diagnostics in the next step.</returns>
        private string CreateCommentsFile()
        {
            // Null means no comments file. The caller tests the path with File.Exists, which
            // returns false for null.
            if (string.IsNullOrWhiteSpace(Comments))
            {
                return null;
            }

            string trimmedComments = Comments.Trim();
            if (trimmedComments == string.Empty)
            {
                return null;
            }

            try
            {
                // The name in the temp folder is fixed, so each run overwrites the previous run's
                // file.
                string commentsFilePath = Path.Combine(Path.GetTempPath(), CommentsFileName);
                File.WriteAllText(commentsFilePath, trimmedComments);
                return commentsFilePath;
            }
            catch (Exception ex)
            {
                // The failure is only logged, and collection goes on without the comments.
                Log.LogError(string.Format("Creation of Diagnostics Comments file failed.  Error: {0}", ex));
                return null;
            }
        }

        /// <summary>
        /// Create a TaskGroup containing CopyToZip tasks for
        /// attaching files generated by the UI, along with 
        /// user-provided files.
        /// </summary>
        private ITaskGroup GetAttachmentsTaskGroup()
        {
            try
            {
                // We'll pass the files to additional tasks in the work chain
                var attachmentTasks = new List<ITask>();

                // Task to copy the comments file generated by the UI
                string commentsFilePath = CreateCommentsFile();
                // File.Exists returns false for a null path, which covers the case of no comments.
                if (File.Exists(commentsFilePath))
                {
                    attachmentTasks.Add(new AttachmentCopyTask(commentsFilePath, null));
                }

                // Create CopyToZip tasks using the file paths provided
                // by the user coming in from the command line.
                if ((Attachments != null) && Attachments.Any())
                {
                    // Key is the unique name inside the archive and value is the source path. The
                    // task takes them as (path, name).
                    foreach (var pair in GetUniqueAttachments(Attachments))
                    {
                        attachmentTasks.Add(new AttachmentCopyTask(pair.Value, pair.Key));
                    }
                }

                // This group will add the attachments contained in all of the individual tasks
                return attachmentTasks.Any() ? new BasicTaskGroup("Diagnostics Attachment", attachmentTasks) : null;
            }
            catch (Exception ex)
            {
                // One failure drops every attachment, not just one. The engine still runs with a
                // null group.
                Log.LogError(string.Format("Creation of Diagnostics Attachment tasks failed. Error: {0}", ex));
                return null;
            }
        }

        /// <summary>
        /// Returns a dictionary whose key contains a unique file name for a passed in file path
        /// and value contains the original file path relative to the machine presenting
        /// diagnostics
        /// </summary>
        /// <param name="attachments">file paths</param>
        /// <returns>Attachments with unique names</returns>
        private static IDictionary<string, string> GetUniqueAttachments(IEnumerable<string> attachments)
        {
            var returnList = new Dictionary<string, string>();
            foreach (var attachment in attachments)
            {
                AddUniqueAttachment(returnList, attachment);
            }
            return returnList;
        }

        /// <summary>
        /// Takes in a file path and appends a number to the file name if there is a duplicate attachment
        /// Example: if file, readme.txt has a duplicate in this structure, readme(1).txt will be used
        /// </summary>
        /// <param name="attachments">List of attachments</param>
        /// <param name="filePath">file path</param>
        private static void AddUniqueAttachment(IDictionary<string, string> attachments, string filePath)
        {
            // Worked example: attachments a\readme.txt, b\readme.txt and c\readme.txt become
            // readme.txt, readme(1).txt and readme(2).txt. A user file named Comments.txt becomes
            // Comments(1).txt so it cannot clash with the generated comments file. The comparisons
            // are case-sensitive, so Readme.txt and readme.txt both keep their names. The same
            // path given twice gets two entries.
            var attachmentKey = Path.GetFileName(filePath);
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(filePath);
            var extension = Path.GetExtension(filePath);
            var suffixNumber = 1;
            while (attachments.ContainsKey(attachmentKey) || attachmentKey == CommentsFileName)
            {
                attachmentKey = $"{fileNameWithoutExtension}({suffixNumber++}){extension}";
            }
            attachments.Add(attachmentKey, filePath);
        }
    }
}
