/*
 * View model behind the progress page of a WiX Burn bootstrapper. The constructor subscribes to
 * the engine's plan, cache and execute events. Each handler locks the instance and turns its event
 * into a percentage and status text for binding. Cancellable events are answered with Cancel once
 * the root's Canceled flag is set. Plan events come first because they set the phase count that
 * cache progress divides by. In silent installs, status text is also written to the console.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ValteMex.Orion.InstallerServices;

namespace ValteMex.Orion.Installer.ViewModels
{
    public class ProgressViewModel : NotificationObject
    {
        private readonly RootViewModel root;
        public ICommand CancelButtonCommand { get; private set; }
        /// <summary>
        /// Maps each package planned to execute to its zero-based position in planning order. The
        /// map is rebuilt on every plan.
        /// </summary>
        private readonly Dictionary<string, int> executingPackageOrderIndex;

        #region Constructors

        public ProgressViewModel(RootViewModel root)
        {
            this.root = root;
            executingPackageOrderIndex = new Dictionary<string, int>();
            // Cancel asks the user to confirm, with No as the default, and sets the shared
            // Canceled flag only on Yes. The inner guard and the second lambda both stop the
            // question from being asked again once cancelled.
            this.CancelButtonCommand = new DelegateCommand(
                () =>
                {
                    if (!this.root.Canceled)
                    {
                        this.root.Canceled = System.Windows.MessageBox.Show(OrionBootstrapperApplication.View, TextContent.Progress_Cancel_Confirmation_Question, TextContent.Progress_Cancel_Confirmation_Title,
                                                    System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question,
                                                    System.Windows.MessageBoxResult.No) == System.Windows.MessageBoxResult.Yes;
                    }
                },
                () => !this.root.Canceled);

            // ProgressEnabled is computed from the root's State, so its binding is told to refresh
            // whenever State changes.
            this.root.PropertyChanged += this.RootPropertyChanged;

            var bootstrapper = root.Model.Bootstrapper;
            bootstrapper.ExecutePackageBegin += this.ExecutePackageBegin;
            bootstrapper.ExecuteMsiMessage += this.ExecuteMsiMessage;
            bootstrapper.ExecuteProgress += this.ApplyExecuteProgress;

            bootstrapper.PlanBegin += this.PlanBegin;
            bootstrapper.PlanPackageComplete += this.PlanPackageComplete;
            bootstrapper.Progress += this.ApplyProgress;

            bootstrapper.CacheAcquireProgress += this.CacheAcquireProgress;
            bootstrapper.CacheAcquireBegin += this.CacheAcquireBegin;
            bootstrapper.CacheComplete += this.CacheComplete;
        }

        #endregion

        public bool ProgressEnabled
        {
            get 
            { 
                return root.State == InstallationState.Applying;
            }
        }

        /// <summary>
        /// Divisor used to combine the cache and execute phases into one bar. It starts at 0 and is
        /// set by PlanBegin.
        /// </summary>
        private int progressPhases = 0;
        public int Progress
        {
            get
            {
                return progress;
            }
            set
            {
                if (this.progress != value)
                {
                    this.progress = value;
                    this.RaisePropertyChanged(() => Progress);
                }
            }
        }
        private int progress;
        /// <summary>
        /// Latest percentages, from 0 to 100, for the cache and execute phases. Each progress
        /// update combines them into Progress.
        /// </summary>
        private int cacheProgress;
        private int executeProgress;

        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                if (this.message != value)
                {
                    this.message = value;
                    this.RaisePropertyChanged(() => Message);
                    // In silent installs the message is also echoed to standard output.
                    if(root.Model.IsSilentInstall) 
                        System.Console.WriteLine(message);
                }
            }
        }
        private string message;
                
        public int ProgressDownload
        {
            get
            {
                return progressDownload;
            }
            set
            {
                if (this.progressDownload != value)
                {
                    this.progressDownload = value;
                    this.RaisePropertyChanged(() => ProgressDownload);
                }
            }
        }
        private int progressDownload;


        public string MessageDownload
        {
            get
            {
                return messageDownload;
            }
            set
            {
                if (this.messageDownload == value)
                    return;
                
                this.messageDownload = value;
                this.RaisePropertyChanged(() => MessageDownload);
                // DownloadStackPanelIsVisible depends on this text, so its change is raised too.
                // Setting null or an empty string hides the panel.
                this.RaisePropertyChanged(() => DownloadStackPanelIsVisible);
                if (root.Model.IsSilentInstall)
                    System.Console.WriteLine(messageDownload);
            }
        }
        private string messageDownload;
        
        public bool DownloadStackPanelIsVisible
        {
            get
            {
                return !string.IsNullOrEmpty(MessageDownload);
            }
        }

        public string DetailMessage
        {
            get
            {
                return detailMessage;
            }
            set
            {
                if (this.detailMessage != value)
                {
                    this.detailMessage = value;
                    this.RaisePropertyChanged(() => DetailMessage);
                }
            }
        }
        private string detailMessage;


        #region RootPropertyChanged

        void RootPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if ("State" == e.PropertyName)
                RaisePropertyChanged(() => ProgressEnabled);
        }

        #endregion

        #region Plan Events
        
        private void PlanBegin(object sender, PlanBeginEventArgs e)
        {
            lock (this)
            {
                // A Layout action only acquires packages, so the whole bar is cache progress. Any
                // other action splits the bar evenly between caching and executing.
                progressPhases = (LaunchAction.Layout == root.Model.PlannedAction) ? 1 : 2;
                // Clearing lets a replan number packages from 0 again. Without it, Add would throw
                // on a package ID that is already present.
                executingPackageOrderIndex.Clear();
            }
        }

        private void PlanPackageComplete(object sender, PlanPackageCompleteEventArgs e)
        {
            if (e.Execute != ActionState.None)
            {
                lock (this)
                {
                    // The count before insertion gives the index, so the first executing package
                    // gets 0 and the second gets 1. Packages whose execute state is None are not
                    // added.
                    executingPackageOrderIndex.Add(e.PackageId, executingPackageOrderIndex.Count);
                }
            }
        }

        #endregion

        #region Execute Events

        private void ExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e)
        {
            lock (this)
            {
                Message = "Executing package " + PackageInfoService.GetPackageDisplayName(e.PackageId);
                // Clears the previous package's action detail so old text is not shown under the
                // new package name.
                DetailMessage = null;
            }
        }

        private void ExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e)
        {
            lock (this)
            {
                // Only ActionData messages update the detail line, but every message type still
                // gets the cancel answer below.
                if (InstallMessage.ActionData == e.MessageType)
                {
                    DetailMessage = e.Message;
                }
                // Answering Cancel here is how the user's cancel choice reaches the engine while a
                // package is running.
                e.Result = (root.Canceled) ? Result.Cancel : Result.Ok;
            }
        }

        private void ApplyProgress(object sender, ProgressEventArgs e)
        {
            lock (this)
            {
                e.Result = (root.Canceled) ? Result.Cancel : Result.Ok;
            }
        }

        #endregion

        #region Cache Events

        private void CacheAcquireBegin(object sender, CacheAcquireBeginEventArgs e)
        {
            lock (this)
            {
                string packageDisplayName = PackageInfoService.GetPackageDisplayName(e.PackageOrContainerId);
                Message = string.Format(TextContent.Downloading_File_Description, packageDisplayName);
            }
        }
        
        private void CacheAcquireProgress(object sender, CacheAcquireProgressEventArgs e)
        {
            lock (this)
            {
                cacheProgress = e.OverallPercentage;
                // Example with two phases: cache at 60 and execute at 0 gives (60 + 0) / 2 = 30.
                // Integer division drops any remainder.
                Progress = ((cacheProgress + executeProgress) / progressPhases);
                e.Result = (root.Canceled) ? Result.Cancel : Result.Ok;
            }
        }

        private void CacheComplete(object sender, CacheCompleteEventArgs e)
        {
            lock (this)
            {
                // Sets the cache half to full even if the last progress event reported less than
                // 100.
                cacheProgress = 100;
                Progress = ((cacheProgress + executeProgress) / progressPhases);
            }
        }
        
        #endregion

        #region Apply Events

        private void ApplyExecuteProgress(object sender, ExecuteProgressEventArgs e)
        {
            lock (this)
            {
                executeProgress = e.OverallPercentage;
                // This handler divides by a fixed 2; for example, cache at 100 and execute at 40
                // give 70.
                Progress = ((cacheProgress + executeProgress) / 2);
                // When the bundle runs embedded in a parent bundle, the parent is sent this
                // package's percentage and the combined overall value.
                if (Display.Embedded == root.Model.Command.Display)
                {
                    root.Model.Engine.SendEmbeddedProgress(e.ProgressPercentage, Progress);
                }
                e.Result = (root.Canceled) ? Result.Cancel : Result.Ok;
            }
        }

        #endregion

    }
}
