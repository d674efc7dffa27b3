using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Core.AutoUpdate;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Orion.ActiveDiagnostics.View;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using ValteMex.Diagnostics.ViewModel;

namespace ValteMex.Orion.ActiveDiagnostics.ViewModel
{
    /// <summary>
    /// Model for update message
    /// </summary>
    /// <seealso cref="ValteMex.Orion.ActiveDiagnostics.ViewModel.ViewModelBase" />
    internal class UpdateMessageModel : ViewModelBase
    {
        /// <summary>
        /// One logger shared by all instances.
        /// </summary>
        private static readonly ValteMex.Logging.Log log = new ValteMex.Logging.Log();
        private bool _isVisible;

        /// <summary>
        /// Gets a value indicating whether this instance is visible.
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            // Notifies on every set, even if the value is unchanged.
            set
            {
                _isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// Gets the download command.
        /// </summary>
        public ICommand DownloadCommand
        {
            get
            {
                return new RelayCommand(_ => ExecuteDownload());   
            }
        }

        /// <summary>
        /// Executes download.
        /// </summary>
        private void ExecuteDownload()
        {
            // DownloadUrl stays null until a check completes; the command is only useful once the
            // notice is shown.
            HyperlinkExtensions.OpenWebUri(DownloadUrl);
        }

        /// <summary>
        /// Gets the not now command.
        /// </summary>
        public ICommand NotNowCommand
        {
            get
            {
                return new RelayCommand(_ => ExecuteNotNow());
            }
        }

        /// <summary>
        /// Executes not now.
        /// </summary>
        private void ExecuteNotNow()
        {
            // Hides the notice for this session only; nothing here stores the choice.
            IsVisible = false;
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        public string Message { get; private set; }
        /// <summary>
        /// Gets the download text.
        /// </summary>
        public string DownloadText { get; private set; }
        /// <summary>
        /// Gets the not now text.
        /// </summary>
        public string NotNowText { get; private set; }
        /// <summary>
        /// Gets or sets the download URL.
        /// </summary>
        public string DownloadUrl { private get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateMessageModel"/> class.
        /// </summary>
        public UpdateMessageModel()
        {
            DownloadText = Resources.AD_UpdateMessage_DownloadLinkText;
            NotNowText = Resources.AD_UpdateMessage_NotNowLinkText;
            Message = Resources.AD_UpdateMessage_Message;
        }

        /// <summary>
        /// Starts update check.
        /// </summary>
        public void StartUpdateAsync()
        {
            // Must be called on the UI thread so the continuation returns there; elsewhere
            // FromCurrentSynchronizationContext throws or targets the wrong context.
            TaskScheduler uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();

            // LongRunning gives the network check its own thread so it does not hold a pool
            // worker.
            Task.Factory.StartNew(CheckUpdates, TaskCreationOptions.LongRunning)
                .ContinueWith(DisplayUpdate, uiScheduler);
        }

        /// <summary>
        /// Checks the updates.
        /// </summary>
        /// <returns></returns>
        private static UpdateCheckResult CheckUpdates()
        {
            UpdateChecker checker = new UpdateChecker();
            return checker.Execute();
        }

        /// <summary>
        /// Displays the update.
        /// </summary>
        /// <param name="updateCheck">The update check.</param>
        private void DisplayUpdate(Task<UpdateCheckResult> updateCheck)
        {
            // Faults and cancellation are only logged; the notice stays hidden and no exception
            // reaches the UI.
            if (updateCheck.IsFaulted)
            {
                AggregateException faultedException = updateCheck.Exception;
                log.InfoFormat("Failed to check for AD updates, not displaying update notification.\r\n{0}", faultedException);
            }
            else if (updateCheck.IsCanceled)
            {
                log.InfoFormat("AD update check was cancelled.");
            }
            else if (updateCheck.IsCompleted)
            {
                var checkResult = updateCheck.Result;
                DownloadUrl = checkResult.DownloadUrl;
                // The URL is set before visibility so the link is valid once the notice appears.
                IsVisible = checkResult.IsUpdateAvailable;
                // An available update logs "check  displaying"; otherwise the word "NOT" is
                // inserted.
                log.InfoFormat("Executed AD update check {0} displaying update notification.", IsVisible ? "" : "NOT");
            }
        }
    }
}
