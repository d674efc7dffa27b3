/*
 * Drives the installer's flow by handling the bootstrapper engine's events from detection through
 * planning, applying and shutdown, and exposes bindable state and commands for the install page.
 * The constructor attaches the handlers, and the engine then calls them. DetectBegin resets state.
 * DetectPackageComplete and DetectComplete record what is present and may start a plan on their
 * own. PlanComplete starts Apply, and ApplyComplete picks the final page, copies logs and reports
 * telemetry. The handlers share state through the root view model (State, PreApplyState, Canceled)
 * and through engine string variables, which carry install flags and hotfix markers from detection
 * into planning; log variable names gathered during planning feed log copying and the
 * failed-install upload.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;
using ValteMex.Compatibility.Framework;
using ValteMex.Orion.InstallerServices;
using ValteMex.Orion.Updater;
using ValteMex.OrionImprovement.Client;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DotNetFrameworkArchitecture = Microsoft.Build.Utilities.DotNetFrameworkArchitecture;
using TargetDotNetFrameworkVersion = Microsoft.Build.Utilities.TargetDotNetFrameworkVersion;
using ToolLocationHelper = Microsoft.Build.Utilities.ToolLocationHelper;

namespace ValteMex.Orion.Installer.ViewModels
{
    /// <summary>
    /// Handlers run in the engine's event order. Most of the state they read or change lives on the
    /// shared root view model and its Model, so other page view models see the same State, Canceled
    /// flag and install selections.
    /// </summary>
    public class InstallationViewModel : NotificationObject
    {
        /// <summary>
        /// Compared with ErrorEventArgs.ErrorCode in ExecuteError. When this code arrives while
        /// State is Applying, the page returns to PreApplyState instead of showing the error text.
        /// ApplyComplete then takes its "nothing changed" path, because State equals PreApplyState.
        /// </summary>
        private const int ErrorUserCancelled = 1223;

        /// <summary>
        /// Shared root view model. Through it the handlers reach the engine, the progress and
        /// feature-selection view models, and the window state.
        /// </summary>
        private readonly RootViewModel root;
        /// <summary>
        /// Keyed by package or container id. ApplyBegin empties it, and ResolveSource sets the
        /// entry to zero for each id it is asked to resolve.
        /// </summary>
        private readonly Dictionary<string, int> downloadRetries;
        private string message;
        /// <summary>
        /// Start time of the current cache acquisition. CacheAcquireBegin sets it, and
        /// CacheAcquireComplete subtracts it to get the Cache telemetry duration.
        /// </summary>
        private DateTime cachePackageStart;
        /// <summary>
        /// Start time of the current package execution. DateTime.MinValue marks "not timed", so
        /// ExecutePackageComplete records Execute telemetry only after a begin event whose package
        /// was to be executed.
        /// </summary>
        private DateTime executePackageStart;
        /// <summary>
        /// State of the most recent Downloader.Enqueue call, read by the retry loop in
        /// ResolveSource and by the progress task it starts. It is not cleared between downloads,
        /// so it keeps the previous download's state until the next Enqueue returns.
        /// </summary>
        private DownloadFileRequestState dfrs;
        /// <summary>
        /// Names of engine string variables whose values are log file paths. It starts with the
        /// bundle log and grows by two entries per planned package. CopyLogFiles reads it in
        /// insertion order and UploadFailedMsiLogToTelemetry reads it in reverse, so the most
        /// recently planned packages come first.
        /// </summary>
        private readonly List<string> logFileVariableNames = new List<string>();

        /// <summary>
        /// Raised once per DetectComplete, and only when someone has subscribed. It comes after the
        /// command-line values have been applied, so a handler sees those values and can overwrite
        /// them before any automatic plan starts.
        /// </summary>
        public event Action<RootViewModel> SetDefaultInstallVariables;

        /// <summary>
        /// Subscribes to the root's property changes and to the bootstrapper events, then builds
        /// the two commands. Both command lambdas capture the local model read here.
        /// </summary>
        public InstallationViewModel(RootViewModel root)
        {
            this.root = root;
            this.downloadRetries = new Dictionary<string, int>();

            // Add Burn logs
            this.logFileVariableNames.Add(@"WixBundleLog");

            // The four enablement flags below all derive from root.State, so their change
            // notifications are re-raised from the root's State changes.
            this.root.PropertyChanged += this.RootPropertyChanged;

            Model model = this.root.Model;
            model.Bootstrapper.DetectBegin += this.DetectBegin;
            model.Bootstrapper.DetectRelatedMsiPackage += this.DetectRelatedMsiPackage;
            model.Bootstrapper.DetectPackageComplete += this.DetectPackageComplete;
            model.Bootstrapper.DetectComplete += this.DetectComplete;
            model.Bootstrapper.PlanPackageBegin += this.PlanPackageBegin;
            model.Bootstrapper.PlanPackageComplete += this.PlanPackageComplete;
            model.Bootstrapper.PlanComplete += this.PlanComplete;
            model.Bootstrapper.ApplyBegin += this.ApplyBegin;
            model.Bootstrapper.CacheAcquireBegin += this.CacheAcquireBegin;
            model.Bootstrapper.CacheAcquireComplete += this.CacheAcquireComplete;
            model.Bootstrapper.ExecutePackageBegin += this.ExecutePackageBegin;
            model.Bootstrapper.ExecuteProgress += this.ExecuteProgress;
            model.Bootstrapper.ExecutePackageComplete += this.ExecutePackageComplete;
            model.Bootstrapper.Error += this.ExecuteError;
            model.Bootstrapper.ResolveSource += this.ResolveSource;
            model.Bootstrapper.ApplyComplete += this.ApplyComplete;
            model.Bootstrapper.Shutdown += this.Shutdown;
            model.Bootstrapper.SystemShutdown += this.SystemShutdown;

            // Starts an Install plan. CanExecute is true only while State is DetectedAbsent, which
            // DetectBegin sets at the start of each detection.
            this.InstallCommand = new DelegateCommand(() => model.Plan(LaunchAction.Install), () => this.root.State == InstallationState.DetectedAbsent);
            // Replans with Model.PlannedAction, which DetectBegin resets to Unknown. The command
            // is allowed only while State is Failed.
            this.TryAgainCommand = new DelegateCommand(() => model.Plan(this.root.Model.PlannedAction), () => this.root.State == InstallationState.Failed);
        }

        /// <summary>
        /// Only the State property matters here; changes to any other root property are ignored.
        /// </summary>
        private void RootPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "State")
            {
                this.RaisePropertyChanged(() => this.CompleteEnabled);
                this.RaisePropertyChanged(() => this.ExitEnabled);
                this.RaisePropertyChanged(() => this.InstallEnabled);
                this.RaisePropertyChanged(() => this.TryAgainEnabled);
            }
        }

        public string Version
        {
            // Model.Version text with a "v" prefix. For example, a version whose text is 1.2.3 is
            // shown as "v1.2.3".
            get { return "v" + this.root.Model.Version.ToString(); }
        }

        public string Message
        {
            get
            {
                return this.message;
            }

            set
            {
                // Skips the notification when the text is unchanged. String != compares by value,
                // so assigning equal text raises nothing.
                if (this.message != value)
                {
                    this.message = value;
                    this.RaisePropertyChanged(() => this.Message);
                }
            }
        }

        public ICommand CloseCommand
        {
            get { return this.root.CloseCommand; }
        }

        public bool ExitEnabled
        {
            // Exit is blocked only while State is Applying: from PlanComplete starting Apply until
            // ApplyComplete or ExecuteError moves State elsewhere.
            get { return this.root.State != InstallationState.Applying; }
        }

        public ICommand InstallCommand { get; private set; }

        public bool InstallEnabled
        {
            // Defers to InstallCommand.CanExecute, so the button flag and the command share one
            // rule. The argument passed is ignored by the parameterless CanExecute lambda.
            get { return this.InstallCommand.CanExecute(this); }
        }

        public bool CompleteEnabled
        {
            // Becomes true only in ApplyComplete, after a successful status with a changed state.
            get { return this.root.State == InstallationState.Applied; }
        }

        public ICommand TryAgainCommand { get; private set; }

        public bool TryAgainEnabled
        {
            // Mirrors TryAgainCommand's rule, so it is true only while State is Failed.
            get { return this.TryAgainCommand.CanExecute(this); }
        }

        /// <summary>
        /// Runs msiexec.exe with the given arguments plus a verbose log option and waits for it to
        /// exit; the exit code is not read. The log is written to the TEMP directory. For example,
        /// packageName "Pkg" appends /l*v "%TEMP%\Pkg_Uninstall.log" with TEMP expanded.
        /// Path.Combine throws ArgumentNullException if TEMP is not set.
        /// </summary>
        private void UninstallMsi(string commandLineArgs, string packageName)
        {
            string fullCommandLineArgs = String.Format("{0} /l*v \"{1}\"", commandLineArgs,
                Path.Combine(Environment.GetEnvironmentVariable("TEMP"), packageName + "_Uninstall.log"));
            Process proc = new Process();
            proc.StartInfo.FileName = "msiexec.exe";
            proc.StartInfo.Arguments = fullCommandLineArgs;
            proc.Start();
            proc.WaitForExit();
        }

        /// <summary>
        /// Runs before detection. It silently removes two packages by product code, and each call
        /// blocks until msiexec exits. It then resets State to DetectedAbsent and PlannedAction to
        /// Unknown, so detection and the commands start from a clean slate.
        /// </summary>
        private void DetectBegin(object sender, DetectBeginEventArgs e)
        {
            this.UninstallMsi("/x {E100C23F-278C-446B-B951-5673C4B8E724} /quiet /norestart",
                "ValteMex.Orion.RunConfigWizardBeforeNtaInstalls");
            this.UninstallMsi("/x {E002D0AB-D164-46C2-9EFD-A349E0C794D0} /quiet /norestart",
                "ValteMex.Orion.RunAfterNcmInstall");

            // DetectedAbsent is set whatever is later detected. DetectComplete decides afterwards
            // whether to plan or fail, and this value is what enables InstallCommand.
            this.root.State = InstallationState.DetectedAbsent;
            this.root.Model.PlannedAction = LaunchAction.Unknown;
        }

        /// <summary>
        /// Records every detected package on the model, then turns presence into engine variables.
        /// A mapped package that is present sets its install variable to "yes". An unmapped package
        /// whose id contains "hotfix" sets a variable named after the package id. Absent packages
        /// leave any existing variable value untouched.
        /// </summary>
        private void DetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
        {
            DetectedPackage detectedPackage = new DetectedPackage { PackageId = e.PackageId, State = e.State };
            this.root.Model.DetectedPackages.Add(detectedPackage);

            // GetInstallVariableName returns null for ids it does not map, which sends the package
            // to the hotfix check below. For example, "NCMInstaller.msi" present sets InstallNCM
            // to "yes" and NcmInstalled to true.
            var name = GetInstallVariableName(e.PackageId);
            if (name != null)
            {
                if (e.State == PackageState.Present)
                {
                    this.root.Model.Engine.StringVariables[name] = "yes";
                    if (name.Equals("InstallNPM"))
                    {
                        this.root.Model.NpmInstalled = true;
                    }
                    else if (name.Equals("InstallNCM"))
                    {
                        this.root.Model.NcmInstalled = true;
                    }
                }
            }
            else if (e.PackageId.Contains("hotfix"))
            {
                if (e.State == PackageState.Present)
                {
                    this.root.Model.Engine.Log(LogLevel.Verbose, @"Detected installed hotfix: " + e.PackageId + ". This one should not be removed");
                    // This variable, keyed by the package id itself, is the marker
                    // PlanPackageBegin checks when it plans the hotfix as None. Contains is
                    // ordinal and case-sensitive, so an id containing "Hotfix" is not matched.
                    this.root.Model.Engine.StringVariables[e.PackageId] = "yes";
                }
            }
        }

        private void DetectRelatedMsiPackage(object sender, DetectRelatedMsiPackageEventArgs e)
        {
            // Copies each related MSI package report (operation, package id, product code,
            // version) onto the model's list unchanged.
            DetectedRelatedMsiPackage detectedPackage = new DetectedRelatedMsiPackage
                                                        {
                                                            Operation = e.Operation,
                                                            PackageId = e.PackageId,
                                                            ProductCode = e.ProductCode,
                                                            Version = e.Version
                                                        };
            this.root.Model.DetectedRelatedMsiPackages.Add(detectedPackage);
        }

        /// <summary>
        /// Maps a payload id to the engine variable that flags it for install, using an exact,
        /// case-sensitive match. Two ids share InstallHA, and any id not listed returns null. For
        /// example, "UDTInstaller.msi" gives "InstallUDT", but "udtinstaller.msi" gives null.
        /// </summary>
        private static string GetInstallVariableName(string packageId)
        {
            switch (packageId)
            {
                case @"SQLEXPR_x86_ENU.exe":
                {
                    return @"InstallSqlExpress";
                }
                case @"ValteMex.HighAvailability.Installer.msi":
                {
                    return @"InstallHA";
                }
                case @"ValteMex.Orion.HighAvailability.Installer.msi":
                {
                    return @"InstallHA";
                }
                case @"WinPcapSilent.msi":
                {
                    return @"InstallWinPcap";
                }
                case @"ValteMex_Orion_IPAM.msi":
                {
                    return @"InstallIPAM";
                }
                case @"NCMInstaller.msi":
                {
                    return @"InstallNCM";
                }
                case @"NPMInstaller.msi":
                {
                    return @"InstallNPM";
                }
                case @"ValteMexOrionNTA.exe":
                {
                    return @"InstallNTA";
                }
                case @"ValteMex_Server_and_Application_Monitor.msi":
                {
                    return @"InstallSAM";
                }
                case @"SRMInstaller.msi":
                {
                    return @"InstallSRM";
                }
                case @"ToolsetInstaller.msi":
                {
                    return @"InstallToolset";
                }
                case @"UDTInstaller.msi":
                {
                    return @"InstallUDT";
                }
                case @"ValteMexVMAN.exe":
                {
                    return @"InstallVMAN";
                }
                case @"ValteMex_VNQM.msi":
                {
                    return @"InstallVNQM";
                }
                case @"SEUMInstaller.msi":
                {
                    return @"InstallWPM";
                }
                case @"ValteMex_Integrated_Virtual_Infrastructure_Monitor.msi":
                {
                    return @"InstallIVIM";
                }
                case @"DPAInstaller.msi":
                {
                    return @"InstallDPAO";
                }
            }

            return null;
        }

        /// <summary>
        /// Applies install variables given on the command line through CommandLineProcesser, which
        /// works on the shared root. It runs after DetectFeatures and before the default-variable
        /// event.
        /// </summary>
        private void SetCommandLineSpecifiedInstallVariables(RootViewModel rootViewModel)
        {
            this.root.Model.Engine.Log(LogLevel.Verbose, "Setting Command-Line Specified Install Variables");
            CommandLineProcesser commandLineProcesser = new CommandLineProcesser(root);
            commandLineProcesser.Process();
        }

        /// <summary>
        /// Runs once detection ends. Feature states are read first, then command-line values, then
        /// the SetDefaultInstallVariables handler, so each later step sees the earlier ones. An
        /// uninstall plans itself only when silent. Otherwise a successful status leads to layout
        /// planning, to an automatic plan for non-full display or reboot resume, or to nothing,
        /// leaving a full-UI run to wait for the user. A negative status sets Failed.
        /// </summary>
        private void DetectComplete(object sender, DetectCompleteEventArgs e)
        {
            this.root.FeatureSelectViewModel.DetectFeatures();

            SetCommandLineSpecifiedInstallVariables(this.root);

            if (this.SetDefaultInstallVariables != null)
            {
                this.root.Model.Engine.Log(LogLevel.Verbose, "Setting Non UI Install Variables");
                this.SetDefaultInstallVariables(this.root);
            }

            // Uninstall is tested before the status, so the detection status is not consulted for
            // it. A silent uninstall plans even after a negative status, and an interactive one
            // sets no state here.
            if (LaunchAction.Uninstall == this.root.Model.Command.Action)
            {
                if (this.root.Model.IsSilentInstall)
                {
                    this.root.Model.Engine.Log(LogLevel.Verbose, "Invoking automatic plan for uninstall");
                    this.root.Model.Plan(LaunchAction.Uninstall);
                }
            }
            else if (Succeeded(e.Status))
            {
                // Layout takes priority over display mode. PlanLayout picks the target directory
                // and starts the plan itself.
                if (LaunchAction.Layout == this.root.Model.Command.Action)
                {
                    this.PlanLayout();
                }
                // We are only going to automatically move forward in two situations: unattended install or restore
                // from restart. Interactive installs will advance when the user is ready.
                else if (Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Display.Full != this.root.Model.Command.Display)
                {
                    // Look for blocked incompatible products
                    var featuresNotInstalled = from f in this.root.FeatureSelectViewModel.Features
                                               where f.Install && !f.Installed && !f.Bundle
                                               select f;
                    // Set when any selected feature that is not yet installed and is not a bundle
                    // has a conflict. The loop keeps going, so each conflicting feature is logged
                    // and reported before State is set to Failed.
                    bool bInaabilityToInstall = false;
                    foreach (FeatureViewModel featureViewModel in featuresNotInstalled)
                    {
                        // CanInstallSelectedFeature returns the conflicting products as text,
                        // checked against the full feature list. Null or empty means the feature
                        // can be installed.
                        string conflictlist = this.root.FeatureSelectViewModel.CanInstallSelectedFeature(featureViewModel, this.root.FeatureSelectViewModel.Features.ToArray());
                        if (!string.IsNullOrEmpty(conflictlist))
                        {
                            bInaabilityToInstall = true;
                            string text = "Cannot install " + featureViewModel.DisplayName +
                                          " because of the following incompatible installed products: " + conflictlist;
                            OipClient.Instance.Event("Orion Bootstrapper Application", "DetectComplete", "Incompatibilities found: " + text);
                            this.root.Model.Engine.Log(LogLevel.Verbose, text);
                        }
                    }

                    if (bInaabilityToInstall)
                    {
                        this.root.State = InstallationState.Failed;
                    }
                    else
                    {
                        this.root.Model.Engine.Log(LogLevel.Verbose,
                            "Invoking automatic plan for non-interactive mode.");
                        // Plans the action given on the command line, for example Install for an
                        // unattended install.
                        this.root.Model.Plan(this.root.Model.Command.Action);
                    }
                }
                else if (Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ResumeType.Reboot ==
                         this.root.Model.Bootstrapper.Command.Resume)
                {
                    // A full-UI run resumed after a reboot plans the command's action at once.
                    // PlanPackageBegin then skips packages up to the one that forced the restart.
                    this.root.Model.Engine.Log(LogLevel.Verbose,
                        string.Format("Invoking plan after a restart for package '{0}'.",
                            this.root.Model.Engine.StringVariables["WixBundleForcedRestartPackage"]));
                    this.root.Model.Plan(this.root.Model.Command.Action);
                }
            }
            else
            {
                // Negative detection status for a non-uninstall action; this makes TryAgainCommand
                // available.
                this.root.State = InstallationState.Failed;
            }
        }

        /// <summary>
        /// Three independent checks, each able to force a package's requested state to None. None
        /// of them restores an earlier state, so any one match keeps the package out of the plan.
        /// </summary>
        private void PlanPackageBegin(object sender, PlanPackageBeginEventArgs e)
        {
            // Contains is checked first, so the indexer is read only when MbaNetfxPackageId
            // exists. The package id comparison is ordinal and case-sensitive.
            if (this.root.Model.Engine.StringVariables.Contains("MbaNetfxPackageId") &&
                e.PackageId.Equals(this.root.Model.Engine.StringVariables["MbaNetfxPackageId"], StringComparison.Ordinal))
            {
                e.State = RequestState.None;
            }

            // If patch was present on package - setting it's state to "None"
            if (this.root.Model.Engine.StringVariables.Contains(e.PackageId))
            {
                // DetectPackageComplete creates such a variable for each present hotfix, so this
                // keeps an installed hotfix out of the plan.
                this.root.Model.Engine.Log(LogLevel.Verbose, @"Setting hotfix " + e.PackageId + " state to None");
                e.State = RequestState.None;
            }


            // On a reboot resume, every package is skipped until the one named in
            // WixBundleForcedRestartPackage is reached. That package is skipped too, because its
            // state is set before the flag. For example, with packages A, B, C and B forcing the
            // restart, A and B plan as None and C plans normally. The flag lives on Model, so it
            // stays set for later packages.
            if (this.root.Model.Bootstrapper.Command.Resume == ResumeType.Reboot &&
                !this.root.Model.ForcedRestartPackageHasBeenSeen)
            {
                var forcedRestartPackage = this.root.Model.Engine.StringVariables["WixBundleForcedRestartPackage"];
                this.root.Model.Engine.Log(LogLevel.Verbose,
                    string.Format(
                        "Skipping planning for package '{0}' since we have not yet moved past package '{1}', which previously triggered a restart.",
                        e.PackageId, forcedRestartPackage));
                e.State = RequestState.None;

                if (e.PackageId == forcedRestartPackage)
                {
                    this.root.Model.ForcedRestartPackageHasBeenSeen = true;
                }
            }
        }

        /// <summary>
        /// Adds the per-package log and rollback log variable names for each planned package,
        /// whatever state it was planned with. Planning again, for example through TryAgainCommand,
        /// appends the same names again.
        /// </summary>
        private void PlanPackageComplete(object sender, PlanPackageCompleteEventArgs e)
        {
            this.logFileVariableNames.Add(@"WixBundleLog_" + e.PackageId);
            this.logFileVariableNames.Add(@"WixBundleRollbackLog_" + e.PackageId);
        }

        private void PlanComplete(object sender, PlanCompleteEventArgs e)
        {
            if (Succeeded(e.Status))
            {
                // PreApplyState remembers the state before Applying, so ExecuteError and
                // ApplyComplete can tell whether apply changed anything.
                this.root.PreApplyState = this.root.State;
                this.root.State = InstallationState.Applying;
                // Apply receives the view's window handle. A negative plan status sets Failed
                // instead.
                this.root.Model.Engine.Apply(this.root.ViewWindowHandle);
            }
            else
            {
                this.root.State = InstallationState.Failed;
            }
        }

        /// <summary>
        /// First apply step. It resets download counters, stores whether a licensed product existed
        /// at setup, settles the improvement-program opt-in if it is not already on, sends a system
        /// description, saves the UI language and the local probe flag when needed, and configures
        /// the service restart.
        /// </summary>
        private void ApplyBegin(object sender, ApplyBeginEventArgs e)
        {
            this.downloadRetries.Clear();
            ValteMexRegistry.OrionImprovementHadLicenseAtSetup = this.root.Model.HasLicensedValteMexProduct;

            // GetValueOrDefault turns a missing setting into false, so both "not set" and "set to
            // false" recompute the opt-in here, while a stored true is kept.
            if (!ValteMexRegistry.OrionImprovementOptIn.GetValueOrDefault())
            {
                this.root.Model.Engine.Log(LogLevel.Standard, "OIP OipIn setting not found.");
                this.root.Model.Engine.Log(LogLevel.Standard,
                    string.Format("AllowOrionImprovementProgram={0}, HasLicensedValteMexProduct={1}, OrionImprovementOptIn={2}",
                        this.root.Model.AllowOrionImprovementProgram,
                        this.root.Model.HasLicensedValteMexProduct,
                        this.root.OrionImprovementViewModel.OrionImprovementOptIn));
                // Opt-in requires the program to be allowed. Without a licensed product it is on
                // whatever the user chose; with one it follows the checkbox. For example, allowed
                // and unlicensed gives true, allowed and licensed with the box cleared gives
                // false, and not allowed gives false.
                bool optIn = this.root.Model.AllowOrionImprovementProgram &&
                             (!this.root.Model.HasLicensedValteMexProduct || this.root.OrionImprovementViewModel.OrionImprovementOptIn);
                this.root.Model.Engine.Log(LogLevel.Standard, string.Format("Setting OptIn to {0}", optIn));
                ValteMexRegistry.OrionImprovementOptIn = optIn;
                OipClient.Instance.ApplyOptInFromUser(optIn);
            }

            OipClient.Instance.CollectSystemDescription();

            // The language is written only when the model recorded no initial primary locale and a
            // language is selected, so an existing setting is not replaced.
            if (string.IsNullOrEmpty(this.root.Model.LocalePrimaryInitial) && this.root.LanguageViewModel.SelectedLanguage != null)
            {
                ValteMexRegistry.LocalePrimary = this.root.LanguageViewModel.SelectedLanguage.CultureName;
            }

            // Written only when WinPcap is chosen and the flag is not already true; this code
            // never sets it back to false.
            if (this.root.Model.InstallWinPcap && !ValteMexRegistry.InstallLocalProbe)
            {
                this.root.Model.Engine.Log(LogLevel.Verbose, "Updating HKLM\\SOFTWARE\\ValteMex\\Orion\\DPI\\ InstallLocalProbe to true.");
                ValteMexRegistry.InstallLocalProbe = true;
            }

            this.ConfigureRestartOnSWAService();
        }

        /// <summary>
        /// Hands the named service to ServiceRestartConfigurator, with a log line before and after
        /// the call.
        /// </summary>
        void ConfigureRestartOnSWAService()
        {
            this.root.Model.Engine.Log(LogLevel.Standard, $"Configuring SWA Service");
            ServiceRestartConfigurator.ServiceConfigureRestart("ValteMexAdministration");
            this.root.Model.Engine.Log(LogLevel.Standard, $"SWA Service configured");
        }
        /// <summary>
        /// Resets code access security policy through CasPol for the .NET Framework 4.0 folder of
        /// the 32-bit runtime and, on a 64-bit OS, also for the 64-bit one. RunCasInFolder logs a
        /// failed result and returns, so a failure reported for the first folder does not stop the
        /// second.
        /// </summary>
        void RunCasBeforeSQLExpressInstall()
        {
            var x86FolderToolRunFrom = ToolLocationHelper.GetPathToDotNetFramework(TargetDotNetFrameworkVersion.Version40, DotNetFrameworkArchitecture.Bitness32);

            RunCasInFolder(x86FolderToolRunFrom);
            if (Environment.Is64BitOperatingSystem)
            {
                var x64FolderToolRunFrom = ToolLocationHelper.GetPathToDotNetFramework(TargetDotNetFrameworkVersion.Version40, DotNetFrameworkArchitecture.Bitness64);
                RunCasInFolder(x64FolderToolRunFrom);
            }
        }

        /// <summary>
        /// Runs CasPol.exe from the given folder with -quiet -all -reset and measures how long it
        /// takes. Both success and failure are logged and sent as events with the elapsed
        /// milliseconds; on failure the exit code and exception are added.
        /// </summary>
        void RunCasInFolder(string folder)
        {
            var processStopWatch = new Stopwatch();
            processStopWatch.Start();
            var pathToCasPolExe = Path.Combine(folder, "CasPol.exe");
            var processResults = ProcessLauncher.StartProcess(pathToCasPolExe, "-quiet -all -reset");
            processStopWatch.Stop();
            if (processResults.IsSuccess)
            {
                var text = $"CasPol.exe succeeded in {processStopWatch.ElapsedMilliseconds}ms.";
                this.root.Model.Engine.Log(LogLevel.Standard, text);
                OipClient.Instance.Event("Orion Bootstrapper Application", "RunCasBeforeSQLExpressInstall", text, true, processStopWatch.ElapsedMilliseconds);
            }
            else
            {
                var text = $"CasPol.exe failed, errorCode={processResults.ExitCode}, ex={processResults.Exception}";
                this.root.Model.Engine.Log(LogLevel.Error, text);
                OipClient.Instance.Event("Orion Bootstrapper Application", "RunCasBeforeSQLExpressInstall", text, true, processStopWatch.ElapsedMilliseconds);
            }
        }
        /// <summary>
        /// Returns false only when DISM ran and failed; true means setup may continue. It returns
        /// early when the 3.5 service-pack variable shows the framework is present, and otherwise
        /// enables the NetFx3 feature through DISM. On failure it fills the model's error summary,
        /// help link and title for the failure page.
        /// </summary>
        private bool EnsureNetFramework35()
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "EnsureNetFramework35", "Enter", true);
            // Before version 6.1 the variable's presence alone counts. For example, 6.0 with any
            // value returns true, while 6.1 or later needs a value of at least 1.
            if (Environment.OSVersion.Version < new Version(6, 1) &&
                this.root.Model.Engine.NumericVariables.Contains("NETFRAMEWORK35_SP_LEVEL"))
            {
                return true;
            }

            // If .net is installed, return true.
            if (this.root.Model.Engine.NumericVariables.Contains("NETFRAMEWORK35_SP_LEVEL") &&
                this.root.Model.Engine.NumericVariables["NETFRAMEWORK35_SP_LEVEL"] >= 1)
            {
                return true;
            }

            this.root.Model.Engine.Log(LogLevel.Standard, "Enabling .NET Framework 3.5.");
            this.root.ProgressViewModel.Message = "Enabling .NET Framework 3.5.";

            string windows = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            string system32 = Path.Combine(windows, "System32");
            // A 32-bit process on 64-bit Windows sees System32 redirected to the 32-bit folder;
            // SysNative reaches the native System32 and its dism.exe.
            if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
            {
                system32 = Path.Combine(windows, "SysNative");
            }

            string dism = Path.Combine(system32, "dism.exe");
            string dismArgString = "/online /enable-feature /featurename:NetFx3 /norestart";

            // From version 6.2 on, /all is appended. For example, 6.1 runs the plain command and
            // 6.3 adds /all.
            if (Environment.OSVersion.Version >= new Version(6, 2))
            {
                // /all is necessary to enable .NET 3.5 in Windows 8.
                dismArgString = dismArgString + " /all";
            }

            // A missing dism.exe is logged but still returns true, so setup goes on without
            // enabling the feature.
            if (!File.Exists(dism))
            {
                this.root.Model.Engine.Log(LogLevel.Error, "Could not find file: " + dism);
                return true;
            }

            this.root.Model.Engine.Log(LogLevel.Standard, dism + " " + dismArgString);
            this.root.ProgressViewModel.DetailMessage = dism + " " + dismArgString;

            var processResults = ProcessLauncher.StartProcess(dism, dismArgString);
            this.root.Model.Engine.Log(LogLevel.Standard, processResults.StandardOutput);
            // Besides IsSuccess, exit codes 1641 and 3010 are also accepted as success here,
            // unlike the 4.5 path, which accepts only IsSuccess.
            if (processResults.IsSuccess || processResults.ExitCode == 1641 || processResults.ExitCode == 3010)
            {
                this.root.Model.Engine.Log(LogLevel.Standard,
                    ".NET Framework 3.5 enabled. ExitCode: " + processResults.ExitCode);
                this.root.ProgressViewModel.Message = ".NET Framework 3.5 enabled.";
                this.root.ProgressViewModel.DetailMessage = string.Empty;
                OipClient.Instance.Event("Orion Bootstrapper Application", "EnsureNetFramework35", ".NET 3.5 enabled", true);
                return true;
            }

            this.root.Model.Engine.Log(LogLevel.Error, ".NET Framework 3.5 could not be enabled.  Exit code: " + processResults.ExitCode);
            OipClient.Instance.Event("Orion Bootstrapper Application", "EnsureNetFramework35", ".NET 3.5 failed, ExitCode: " + processResults.ExitCode, false);
            if (processResults.Exception != null)
            {
                this.root.Model.Engine.Log(LogLevel.Error, "Exception: " + processResults.Exception);
                OipClient.Instance.Event("Orion Bootstrapper Application", "EnsureNetFramework35", ".NET 3.5 failed, Exception: " + processResults.Exception, false);
            }

            // Setting ErrorConditionSummary here means ApplyComplete's failure branch keeps this
            // text and link instead of its offline-download fallback.
            this.root.ProgressViewModel.Message = TextContent.NetFramework35EnableFailedMessage;
            this.root.ProgressViewModel.DetailMessage = string.Empty;
            this.root.Model.ErrorConditionSummary = TextContent.NetFramework35EnableFailedMessage;
            this.root.Model.ErrorKBLink = "https://support.microsoft.com/en-us/kb/2734782";
            this.root.Model.ErrorKBTitle = TextContent.NetFramework35EnableFailedMessageKBTitle;
            return false;
        }

        /// <summary>
        /// Below version 6.2 it returns true without doing anything. Otherwise it enables the two
        /// ASP.NET 4.5 features through DISM, using the same SysNative and missing-dism rules as
        /// EnsureNetFramework35. Only IsSuccess counts as success. A failure fills the model's
        /// error summary, link and title and returns false.
        /// </summary>
        private bool EnsureNetFramework45()
        {
            // If the OS version is less than Windows 8/2012, return true.
            if (Environment.OSVersion.Version < new Version(6, 2))
            {
                return true;
            }

            this.root.Model.Engine.Log(LogLevel.Standard, "Enabling .NET Framework 4.5.");
            this.root.ProgressViewModel.Message = "Enabling .NET Framework 4.5.";

            string windows = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            string system32 = Path.Combine(windows, "System32");
            if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
            {
                system32 = Path.Combine(windows, "SysNative");
            }

            string dism = Path.Combine(system32, "dism.exe");
            // Issue command to fix .NET Framework 4.5.
            string dismArgString = "/online /enable-feature /featurename:NetFx4Extended-ASPNET45 /featurename:IIS-ASPNET45 /norestart";

            if (Environment.OSVersion.Version >= new Version(6, 2))
            {
                // /all is necessary to enable .NET 4.5 in 64-bit Windows 8/2012.
                dismArgString = dismArgString + " /all";
            }

            if (!File.Exists(dism))
            {
                this.root.Model.Engine.Log(LogLevel.Error, "Could not find file: " + dism);
                return true;
            }

            this.root.Model.Engine.Log(LogLevel.Standard, dism + " " + dismArgString);
            this.root.ProgressViewModel.DetailMessage = dism + " " + dismArgString;

            var processResults = ProcessLauncher.StartProcess(dism, dismArgString);
            this.root.Model.Engine.Log(LogLevel.Standard, processResults.StandardOutput);
            if (processResults.IsSuccess)
            {
                this.root.Model.Engine.Log(LogLevel.Standard, ".NET Framework 4.5 enabled.");
                this.root.ProgressViewModel.Message = ".NET Framework 4.5 enabled.";
                this.root.ProgressViewModel.DetailMessage = string.Empty;
                return true;
            }

            this.root.Model.Engine.Log(LogLevel.Error, ".NET Framework 4.5 could not be enabled.  Exit code: " + processResults.ExitCode);
            if (processResults.Exception != null)
            {
                this.root.Model.Engine.Log(LogLevel.Error, "Exception: " + processResults.Exception);
            }

            this.root.ProgressViewModel.Message = TextContent.NetFramework45EnableFailedMessage;
            this.root.ProgressViewModel.DetailMessage = string.Empty;
            this.root.Model.ErrorConditionSummary = TextContent.NetFramework45EnableFailedMessage;
            this.root.Model.ErrorKBLink = "http://kb.vendor.example/kb/questions/6283/For+Windows+Server+2012+R2+Users+using+Orion+Installer%2C+Windows+.Net+Framework+4.5+is+Disabled";
            this.root.Model.ErrorKBTitle = TextContent.NetFramework45EnableFailedMessageKBTitle;
            return false;
        }

        private void CacheAcquireBegin(object sender, CacheAcquireBeginEventArgs e)
        {
            this.cachePackageStart = DateTime.Now;
        }

        /// <summary>
        /// The duration is measured from the latest CacheAcquireBegin. A null id is recorded as an
        /// empty string, giving keys such as "CacheTime_".
        /// </summary>
        private void CacheAcquireComplete(object sender, CacheAcquireCompleteEventArgs e)
        {
            this.AddPackageTelemetry("Cache", e.PackageOrContainerId ?? String.Empty,
                DateTime.Now.Subtract(cachePackageStart).TotalMilliseconds, e.Status);
        }

        private void ExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e)
        {
            // Packages that will not execute store the MinValue sentinel, so their completion is
            // not timed.
            this.executePackageStart = e.ShouldExecute ? DateTime.Now : DateTime.MinValue;
        }

        /// <summary>
        /// Cancellation reaches the engine through progress callbacks: once root.Canceled is set,
        /// the next progress report answers Cancel.
        /// </summary>
        private void ExecuteProgress(object sender, ExecuteProgressEventArgs e)
        {
            // If the caller canceled, abort the install.
            if (this.root.Canceled)
            {
                e.Result = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Cancel;
                return;
            }
        }

        private void ExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs e)
        {
            // Times only executed packages, then resets the sentinel so a second completion
            // without a begin is not timed again.
            if (DateTime.MinValue < this.executePackageStart)
            {
                this.AddPackageTelemetry("Execute", e.PackageId ?? String.Empty,
                    DateTime.Now.Subtract(executePackageStart).TotalMilliseconds, e.Status);
                this.executePackageStart = DateTime.MinValue;
            }

            // FeatureSelectViewModel receives every completion, executed or not, together with its
            // status.
            this.root.FeatureSelectViewModel.InstallPackageComplete(e.PackageId, e.Status);

            // Only a requested restart is copied to Model.Restart, so a later package reporting
            // None does not clear an earlier request. Shutdown and ApplyComplete read this value.
            if (ApplyRestart.None != e.Restart)
            {
                // Remember the package that caused the restart so that on the next run we can try to continue from that point.
                this.root.Model.Engine.Log(LogLevel.Verbose, string.Format("Restart requested by {0}: {1}", e.PackageId, e.Restart));
                this.root.Model.Restart = e.Restart;
            }
        }

        /// <summary>
        /// Chooses the engine's answer to an error. After cancellation it always answers Cancel. A
        /// user-cancel code during apply returns the page to PreApplyState and leaves the answer
        /// unset. Other errors set Message. With full UI, Windows Installer and HTTP authentication
        /// errors get Ok without a dialog, and the rest show a message box whose buttons come from
        /// UIHint. Without full UI the answer is left unset.
        /// </summary>
        private void ExecuteError(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs e)
        {
            if (!this.root.Canceled)
            {
                if (InstallationState.Applying == this.root.State && ErrorUserCancelled == e.ErrorCode)
                {
                    this.root.State = this.root.PreApplyState;
                }
                else
                {
                    this.Message = e.ErrorMessage;

                    if (Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Display.Full == this.root.Model.Command.Display)
                    {
                        if (ErrorType.WindowsInstaller == e.ErrorType || ErrorType.HttpServerAuthentication == e.ErrorType)
                        {
                            e.Result = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Ok;
                        }
                        else
                        {
                            MessageBoxButton msgbox = MessageBoxButton.OK;
                            // The low four bits of UIHint select the buttons: 0 is OK, 1 OKCancel,
                            // 3 YesNoCancel and 4 YesNo; any other value keeps OK. For example,
                            // UIHint 0x21 masks to 1 and shows OK and Cancel.
                            switch (e.UIHint & 0x0f)
                            {
                                case 0:
                                    msgbox = MessageBoxButton.OK;
                                    break;
                                case 1:
                                    msgbox = MessageBoxButton.OKCancel;
                                    break;

                                case 3:
                                    msgbox = MessageBoxButton.YesNoCancel;
                                    break;

                                case 4:
                                    msgbox = MessageBoxButton.YesNo;
                                    break;
                            }
                            MessageBoxResult result = MessageBoxResult.None;
                            // Dispatcher.Invoke runs the dialog on the view's thread and blocks
                            // this handler until the user closes it, so result is set before it is
                            // read.
                            OrionBootstrapperApplication.View.Dispatcher.Invoke(new Action(() =>
                            {
                                result = MessageBox.Show(OrionBootstrapperApplication.View, e.ErrorMessage, "ValteMex Orion", msgbox, MessageBoxImage.Error);
                            }));

                            // The answer is passed back only when the masked hint equals the
                            // chosen button enum's value, which holds for 0, 1, 3 and 4. For other
                            // hints OK is shown, but the engine's default answer stands. The cast
                            // converts the message box result to the engine result by numeric
                            // value.
                            if ((e.UIHint & 0x0f) == (int)msgbox)
                            {
                                e.Result = (Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result)result;
                            }
                        }
                    }
                }
            }
            else
            {
                e.Result = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Cancel;
            }
        }

        /// <summary>
        /// Downloads a payload the engine could not find locally, from e.DownloadSource, in up to
        /// four attempts. Each attempt starts a task that polls dfrs once a second to show progress
        /// and time left and to pass cancellation on, then runs the download. A finished file ends
        /// the loop, after which the file is moved to e.LocalSource and the engine is told to retry
        /// with it. Failures answer Error.
        /// </summary>
        private void ResolveSource(object sender, ResolveSourceEventArgs e)
        {
            this.downloadRetries[e.PackageOrContainerId] = 0;
            this.root.ProgressViewModel.MessageDownload = string.Format("Downloading {0}",
                PackageInfoService.GetPackageDisplayName(e.PackageOrContainerId));
            var downloadStopWatch = new Stopwatch();
            const int downloadAttempts = 4;
            // remaining counts 3, 2, 1, 0, giving four attempts. remaining != 0 is passed to
            // telemetry, so the last failed attempt reports false and earlier ones report true.
            for (var remaining = downloadAttempts - 1; remaining >= 0; remaining--)
            {
                downloadStopWatch.Restart();
                var downloading = true;
                try
                {
                    this.root.Model.Engine.Log(LogLevel.Standard, "Downloading " + e.DownloadSource);
                    OipClient.Instance.Event("Orion Bootstrapper Application", "ResolveSource",
                        "Downloading: " + e.DownloadSource);
                    // The task runs until downloading turns false in finally, or until it sees
                    // root.Canceled, when it sets dfrs.Cancel and returns. It reads dfrs only when
                    // it is set, and that may still be an earlier download's state.
                    Task.Factory.StartNew(() =>
                    {
                        while (downloading)
                        {
                            if (this.dfrs != null)
                            {
                                if (this.root.Canceled)
                                {
                                    dfrs.Cancel = true;
                                    return;
                                }

                                this.root.ProgressViewModel.ProgressDownload =
                                    this.dfrs.Progress;
                                var timeString = string.Empty;
                                // The time-left format grows with the estimate: over a day
                                // "d.hh:mm:ss", over an hour "hh:mm:ss", otherwise "mm:ss". For
                                // example, 90 minutes shows "01:30:00" and 45 minutes shows
                                // "45:00".
                                if (this.dfrs.DownloadDurationEstimated.TotalDays > 1.0)
                                {
                                    timeString =
                                        this.dfrs.DownloadDurationEstimated.ToString("d\\.hh\\:mm\\:ss");
                                }
                                else if (this.dfrs.DownloadDurationEstimated.TotalHours > 1.0)
                                {
                                    timeString =
                                        this.dfrs.DownloadDurationEstimated.ToString("hh\\:mm\\:ss");
                                }
                                else
                                {
                                    timeString =
                                        this.dfrs.DownloadDurationEstimated.ToString("mm\\:ss");
                                }

                                // Checked again so that a poll which started before the attempt
                                // ended does not rewrite the message with an estimate.
                                if (downloading)
                                {
                                    this.root.ProgressViewModel.MessageDownload =
                                        string.Format("Downloading {1}, time estimated: {0}", timeString,
                                            PackageInfoService.GetPackageDisplayName(e.PackageOrContainerId));
                                }
                            }

                            Thread.Sleep(1000);
                        }
                    });

                    // Enqueue returns the download state that the checks below read. The
                    // Downloader is disposed as soon as Enqueue returns.
                    using (var downloader = new Downloader(this.root.Model.ProxyContext))
                    {
                        dfrs = downloader.Enqueue(e.DownloadSource);
                    }
                    downloadStopWatch.Stop();
                    // An existing file at dfrs.Filename is the only success test.
                    if (this.dfrs != null && File.Exists(this.dfrs.Filename))
                    {
                        break;
                    }

                    // A null state, or one without Cancel, is a failure: it is logged with any
                    // downloader exceptions and retried after a five-second pause. A cancelled
                    // state ends the loop without retrying.
                    if (this.dfrs == null || !this.dfrs.Cancel)
                    {
                        this.root.Model.Engine.Log(LogLevel.Error,
                            "Unable to download " + e.DownloadSource);
                        OipClient.Instance.Event("Orion Bootstrapper Application",
                            "ResolveSource", "Unable to download: " + e.DownloadSource, (remaining != 0), downloadStopWatch.ElapsedMilliseconds);
                        if (this.dfrs != null)
                        {
                            foreach (var exception in this.dfrs.Exceptions)
                            {
                                this.root.Model.Engine.Log(LogLevel.Verbose, "Downloader exception object: " + exception);
                                OipClient.Instance.Event("Orion Bootstrapper Application",
                                    "ResolveSource", "Downloader exception object: " + exception);
                            }
                        }
                    }
                    else
                    {
                        this.root.Model.Engine.Log(LogLevel.Error,
                            "User cancelled download " + e.DownloadSource);
                        OipClient.Instance.Event("Orion Bootstrapper Application",
                            "ResolveSource", "User cancelled download: " + e.DownloadSource, true, downloadStopWatch.ElapsedMilliseconds);
                        break;
                    }

                    System.Threading.Thread.Sleep(5000);
                }
                catch (Exception ex)
                {
                    downloadStopWatch.Stop();
                    this.root.Model.Engine.Log(LogLevel.Error,
                        "Unable to download " + e.DownloadSource + ", ex: " + ex);
                    OipClient.Instance.Event("Orion Bootstrapper Application",
                        "ResolveSource", "Unable to download: " + e.DownloadSource, false, downloadStopWatch.ElapsedMilliseconds);
                    System.Threading.Thread.Sleep(5000);
                }
                finally
                {
                    // Runs after every attempt, whether it succeeded, failed or threw, so that
                    // attempt's polling task stops within about a second.
                    downloading = false;
                }
            }

            // The same file test as in the loop decides the outcome. The download is recorded in
            // telemetry with result 0 before the move.
            if (this.dfrs != null && File.Exists(this.dfrs.Filename))
            {
                this.root.Model.Engine.Log(LogLevel.Standard,
                    "Downloaded " + e.DownloadSource);
                OipClient.Instance.Event("Orion Bootstrapper Application",
                    "ResolveSource", "Downloaded: " + e.DownloadSource, true, downloadStopWatch.ElapsedMilliseconds);
                this.AddPackageTelemetry("Download", e.PackageOrContainerId, downloadStopWatch.ElapsedMilliseconds, 0);

                try
                {
                    // GetDirectoryName gives null for a root path, which skips the directory
                    // creation.
                    string directory = Path.GetDirectoryName(e.LocalSource);
                    if (null != directory && !Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    // File.Move refuses an existing destination, so an existing file at
                    // e.LocalSource is deleted first, unless it is the downloaded file itself
                    // (compared case-insensitively).
                    if (File.Exists(e.LocalSource) &&
                        String.Compare(e.LocalSource, this.dfrs.Filename, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        File.Delete(e.LocalSource);
                    }

                    File.Move(this.dfrs.Filename, e.LocalSource);
                    this.root.Model.Engine.SetLocalSource(e.PackageOrContainerId, e.PayloadId, e.LocalSource);
                    // Retry makes the engine look for the payload again, now at the local source
                    // registered by SetLocalSource.
                    e.Result = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Retry;
                }
                catch (Exception ex)
                {
                    var text = String.Format(@"Unable to move {0} to {1}, ex: {2}", this.dfrs.Filename, e.LocalSource, ex);
                    this.root.Model.Engine.Log(LogLevel.Error, text);
                    OipClient.Instance.Event("Orion Bootstrapper Application", "ResolveSource", text, false);
                    e.Result = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Error;
                }

            }
            else
            {
                // A user cancellation is not logged again here; every outcome in this branch
                // answers Error.
                if (this.dfrs == null || !this.dfrs.Cancel)
                {
                    this.root.Model.Engine.Log(LogLevel.Error,
                        "Unable to download " + e.DownloadSource);
                    OipClient.Instance.Event("Orion Bootstrapper Application",
                        "ResolveSource", "Unable to download: " + e.DownloadSource, false, downloadStopWatch.ElapsedMilliseconds);
                }

                e.Result = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Error;
            }

            // Clears the download text whatever the outcome, so the progress page shows no stale
            // download message.
            this.root.ProgressViewModel.MessageDownload = string.Empty;
        }

        /// <summary>
        /// Final apply step. It stores the status and closes or shuts down the window for non-full
        /// display or after a successful UpdateReplace. If State moved away from PreApplyState, it
        /// then handles success, cancellation or failure, each copying logs and showing a page or
        /// quitting. If State was returned to PreApplyState, it only copies logs and finishes
        /// telemetry.
        /// </summary>
        private void ApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            this.root.Model.Engine.Log(LogLevel.Verbose, String.Format(@"ApplyComplete.  Result: {0}", e.Result));

            this.root.Model.Result = e.Status;
            // Passive display closes the window asynchronously; any other non-full display shuts
            // the dispatcher down at once. Both run in addition to the outcome handling below.
            if (Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Display.Full != this.root.Model.Command.Display)
            {
                if (Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Display.Passive == this.root.Model.Command.Display)
                {
                    this.root.Model.Engine.Log(LogLevel.Verbose, "Automatically closing the window for non-interactive install");
                    OrionBootstrapperApplication.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        OrionBootstrapperApplication.View.Close();
                    }));
                }
                else
                {
                    this.root.Model.Engine.Log(LogLevel.Verbose, "Shutting down the window.");
                    OrionBootstrapperApplication.Dispatcher.InvokeShutdown();
                }
            }
            else if (Succeeded(e.Status) && LaunchAction.UpdateReplace == this.root.Model.PlannedAction)
            {
                this.root.Model.Engine.Log(LogLevel.Verbose, "Automatically closing the window since update successful.");
                OrionBootstrapperApplication.Dispatcher.BeginInvoke(new Action(() =>
                {
                    OrionBootstrapperApplication.View.Close();
                }));
            }

            // PlanComplete set Applying, so State normally differs here. It equals PreApplyState
            // after ExecuteError handled a user cancel: for example, DetectedAbsent before apply,
            // reverted to DetectedAbsent.
            if (this.root.State != this.root.PreApplyState)
            {
                this.root.Model.Engine.Log(LogLevel.Verbose, String.Format(@"State changed.  Status: {0}", e.Status));
                if (Succeeded(e.Status))
                {
                    this.root.State = InstallationState.Applied;
                    // The cached installer folders are copied before post-install actions start,
                    // whether or not a reboot is needed.
                    this.CopyCachedComponentsDirectories();
                    PostInstallController installContr = new PostInstallController(root);
                    if (this.root.Model.Restart != ApplyRestart.None)
                    {
                        // With a reboot pending, logs are copied before the post-install actions
                        // and the restart page is shown. Without one, they are copied after, so a
                        // ConfigurationWizard.log present by then is included.
                        this.CopyLogFiles();
                        installContr.RunPostInstallActionsWhenRebootIsRequired();

                        WizardStep page = WizardStep.RestartStep;
                        this.root.Model.Engine.Log(LogLevel.Verbose, "Must reboot.  Showing warning.");
                        OrionBootstrapperApplication.Dispatcher.BeginInvoke(new Action(() => OrionBootstrapperApplication.View.ShowPage(page)));
                        OipClient.Instance.FinishEventsTransmission();
                    }
                    else
                    {
                        this.root.Model.Engine.Log(LogLevel.Verbose, "Run post install actions, including running of the Config Wizard.");
                        installContr.RunPostInstallActions();
                        this.CopyLogFiles();

                        this.root.Model.Engine.Log(LogLevel.Verbose, "Shutting down the bootstrapper");
                        this.root.ReportTelemetry("Exit", "InstallerExiting", string.Empty, true, 0, true);
                        // Quit(0) tells the engine to exit. A WPF Application is created if none
                        // exists, so that Application.Current is non-null for the Shutdown call.
                        this.root.Model.Engine.Quit(0);
                        if (Application.Current == null)
                        {
                            var application = new Application();
                        }
                        OipClient.Instance.FinishEventsTransmission();
                        Application.Current.Shutdown();
                    }
                }
                else if (this.root.Canceled)
                {
                    this.root.Model.Engine.Log(LogLevel.Verbose, "Install canceled.");
                    this.root.State = InstallationState.Failed;

                    // Log if the user canceled.
                    this.CopyLogFiles();

                    OrionBootstrapperApplication.Dispatcher.BeginInvoke(new Action(() => OrionBootstrapperApplication.View.ShowPage(WizardStep.InstallCanceledStep)));
                }
                else
                {
                    this.root.Model.Engine.Log(LogLevel.Verbose, "Install failed.");
                    this.root.State = InstallationState.Failed;
                    this.UploadFailedMsiLogToTelemetry();

                    this.CopyLogFiles();

                    // Filled only when nothing earlier, such as the .NET checks, has set a
                    // summary; the link then points to an offline download.
                    if (string.IsNullOrEmpty(this.root.Model.ErrorConditionSummary))
                    {
                        this.root.Model.ErrorConditionSummary = TextContent.InstallationFailed_DownloadOffline;
                        this.root.Model.ErrorKBTitle = TextContent.InstallationFailed_DownloadOfflineLinkTitle;
                        // Each branch requires exactly one of the twelve product flags to be set
                        // and the other eleven cleared, and picks that product's offline download.
                        // For example, only InstallNcm set picks the NCM link, while InstallNcm
                        // and InstallNpm together fall through to the general installer link.
                        if (this.root.Model.InstallDpa && !this.root.Model.InstallIpam
                            && !this.root.Model.InstallNcm && !this.root.Model.InstallNta
                            && !this.root.Model.InstallNpm && !this.root.Model.InstallSam
                            && !this.root.Model.InstallSrm && !this.root.Model.InstallToolset
                            && !this.root.Model.InstallUdt && !this.root.Model.InstallVman
                            && !this.root.Model.InstallVnqm && !this.root.Model.InstallWpm)
                        {
                            // DPA
                            this.root.Model.ErrorKBLink = "http://downloads.vendor.example/Release/DatabasePeformanceAnalyzer-DPA/v10.1.313/DPA-10.1.313-Windows-64bit-Eval.zip";
                        }
                        else if (!this.root.Model.InstallDpa && this.root.Model.InstallIpam
                                 && !this.root.Model.InstallNcm && !this.root.Model.InstallNta
                                 && !this.root.Model.InstallNpm && !this.root.Model.InstallSam
                                 && !this.root.Model.InstallSrm && !this.root.Model.InstallToolset
                                 && !this.root.Model.InstallUdt && !this.root.Model.InstallVman
                                 && !this.root.Model.InstallVnqm && !this.root.Model.InstallWpm)
                        {
                            // IPAM
                            this.root.Model.ErrorKBLink = "http://downloads.vendor.example/Release/OrionIPAM/IPAM-v4.3.2-Eval.zip";
                        }
                        else if (!this.root.Model.InstallDpa && !this.root.Model.InstallIpam
                                 && this.root.Model.InstallNcm && !this.root.Model.InstallNta
                                 && !this.root.Model.InstallNpm && !this.root.Model.InstallSam
                                 && !this.root.Model.InstallSrm && !this.root.Model.InstallToolset
                                 && !this.root.Model.InstallUdt && !this.root.Model.InstallVman
                                 && !this.root.Model.InstallVnqm && !this.root.Model.InstallWpm)
                        {
                            // NCM
                            this.root.Model.ErrorKBLink = "http://downloads.vendor.example/Release/OrionNCM/NCM-v7.6.0-Eval.zip";
                        }
                        else if (!this.root.Model.InstallDpa && !this.root.Model.InstallIpam
                                 && !this.root.Model.InstallNcm && this.root.Model.InstallNta
                                 && !this.root.Model.InstallNpm && !this.root.Model.InstallSam
                                 && !this.root.Model.InstallSrm && !this.root.Model.InstallToolset
                                 && !this.root.Model.InstallUdt && !this.root.Model.InstallVman
                                 && !this.root.Model.InstallVnqm && !this.root.Model.InstallWpm)
                        {
                            // NTA
                            this.root.Model.ErrorKBLink = "http://downloads.vendor.example/Release/OrionNTA/NTA-v4.2.0-Eval.zip";
                        }
                        else if (!this.root.Model.InstallDpa && !this.root.Model.InstallIpam
                                 && !this.root.Model.InstallNcm && !this.root.Model.InstallNta
                                 && this.root.Model.InstallNpm && !this.root.Model.InstallSam
                                 && !this.root.Model.InstallSrm && !this.root.Model.InstallToolset
                                 && !this.root.Model.InstallUdt && !this.root.Model.InstallVman
                                 && !this.root.Model.InstallVnqm && !this.root.Model.InstallWpm)
                        {
                            // NPM
                            this.root.Model.ErrorKBLink = "http://downloads.vendor.example/Release/OrionNPM/NPM-v12.0.1-Eval.zip";
                        }
                        else if (!this.root.Model.InstallDpa && !this.root.Model.InstallIpam
                                 && !this.root.Model.InstallNcm && !this.root.Model.InstallNta
                                 && !this.root.Model.InstallNpm && this.root.Model.InstallSam
                                 && !this.root.Model.InstallSrm && !this.root.Model.InstallToolset
                                 && !this.root.Model.InstallUdt && !this.root.Model.InstallVman
                                 && !this.root.Model.InstallVnqm && !this.root.Model.InstallWpm)
                        {
                            // SAM
                            this.root.Model.ErrorKBLink = "http://downloads.vendor.example/Release/SAM/SAM-v6.3.0-Eval.zip";
                        }
                        else if (!this.root.Model.InstallDpa && !this.root.Model.InstallIpam
                                 && !this.root.Model.InstallNcm && !this.root.Model.InstallNta
                                 && !this.root.Model.InstallNpm && !this.root.Model.InstallSam
                                 && this.root.Model.InstallSrm && !this.root.Model.InstallToolset
                                 && !this.root.Model.InstallUdt && !this.root.Model.InstallVman
                                 && !this.root.Model.InstallVnqm && !this.root.Model.InstallWpm)
                        {
                            // SRM
                            this.root.Model.ErrorKBLink = "http://downloads.vendor.example/Release/SRM/6.3.0/SRM-v6.3.0-OrionModuleandWindowsProfilerModuleServer-Eval.zip";
                        }
                        else if (!this.root.Model.InstallDpa && !this.root.Model.InstallIpam
                                 && !this.root.Model.InstallNcm && !this.root.Model.InstallNta
                                 && !this.root.Model.InstallNpm && !this.root.Model.InstallSam
                                 && !this.root.Model.InstallSrm && this.root.Model.InstallToolset
                                 && !this.root.Model.InstallUdt && !this.root.Model.InstallVman
                                 && !this.root.Model.InstallVnqm && !this.root.Model.InstallWpm)
                        {
                            // Toolset
                            this.root.Model.ErrorKBLink = "http://downloads.vendor.example/Release/Toolset/Toolset-v11.0.3-Eval.zip";
                        }
                        else if (!this.root.Model.InstallDpa && !this.root.Model.InstallIpam
                                 && !this.root.Model.InstallNcm && !this.root.Model.InstallNta
                                 && !this.root.Model.InstallNpm && !this.root.Model.InstallSam
                                 && !this.root.Model.InstallSrm && !this.root.Model.InstallToolset
                                 && this.root.Model.InstallUdt && !this.root.Model.InstallVman
                                 && !this.root.Model.InstallVnqm && !this.root.Model.InstallWpm)
                        {
                            // UDT
                            this.root.Model.ErrorKBLink = "http://downloads.vendor.example/Release/UserDeviceTracker/UDT-v3.2.4-Eval.zip";
                        }
                        else if (!this.root.Model.InstallDpa && !this.root.Model.InstallIpam
                                 && !this.root.Model.InstallNcm && !this.root.Model.InstallNta
                                 && !this.root.Model.InstallNpm && !this.root.Model.InstallSam
                                 && !this.root.Model.InstallSrm && !this.root.Model.InstallToolset
                                 && !this.root.Model.InstallUdt && this.root.Model.InstallVman
                                 && !this.root.Model.InstallVnqm && !this.root.Model.InstallWpm)
                        {
                            // VMAN
                            this.root.Model.ErrorKBLink = "http://downloads.vendor.example/OrionInstaller/VMAN/6.3.2/Orion.VMAN.zip";
                        }
                        else if (!this.root.Model.InstallDpa && !this.root.Model.InstallIpam
                                 && !this.root.Model.InstallNcm && !this.root.Model.InstallNta
                                 && !this.root.Model.InstallNpm && !this.root.Model.InstallSam
                                 && !this.root.Model.InstallSrm && !this.root.Model.InstallToolset
                                 && !this.root.Model.InstallUdt && !this.root.Model.InstallVman
                                 && this.root.Model.InstallVnqm && !this.root.Model.InstallWpm)
                        {
                            // VNQM
                            this.root.Model.ErrorKBLink = "http://downloads.vendor.example/Release/VNQM/VNQM-v4.2.4-Eval.zip";
                        }
                        else if (!this.root.Model.InstallDpa && !this.root.Model.InstallIpam
                                 && !this.root.Model.InstallNcm && !this.root.Model.InstallNta
                                 && !this.root.Model.InstallNpm && !this.root.Model.InstallSam
                                 && !this.root.Model.InstallSrm && !this.root.Model.InstallToolset
                                 && !this.root.Model.InstallUdt && !this.root.Model.InstallVman
                                 && !this.root.Model.InstallVnqm && this.root.Model.InstallWpm)
                        {
                            // WPM
                            this.root.Model.ErrorKBLink = "http://downloads.vendor.example/Release/WebPerformanceMonitor/WPM-v2.2.1-Eval.zip";
                        }
                        else
                        {
                            // No product flag set, or more than one set: the general offline
                            // installer link.
                            this.root.Model.ErrorKBLink = "https://downloads.vendor.example/OrionInstaller/Bootstrapper/Orion.OfflineInstaller.exe";
                        }
                    }
                    // The failure page is requested asynchronously on the dispatcher after logs
                    // are copied and the summary is settled.
                    OrionBootstrapperApplication.Dispatcher.BeginInvoke(new Action(() => OrionBootstrapperApplication.View.ShowPage(WizardStep.InstallFailedStep)));
                }
            }
            else
            {
                // State unchanged, for example after a user cancel during apply. Only logs are
                // copied and telemetry flushed; no page change is requested here.
                this.root.Model.Engine.Log(LogLevel.Verbose, String.Format(@"Nothing changed.  State: {0}", this.root.State));
                this.CopyLogFiles();
                OipClient.Instance.FinishEventsTransmission();
            }
        }

        /// <summary>
        /// Sends failed-install logs as telemetry events. Log variables are read newest first. For
        /// each one naming an existing file, its full text is sent, then the SQL Server setup
        /// summary is looked for under the x86 Program Files folder and then the native one.
        /// Finding the summary sends it and stops; not finding it moves on to the next log, so
        /// every existing log is sent when there is no summary. Any exception ends the upload with
        /// one failure event.
        /// </summary>
        private void UploadFailedMsiLogToTelemetry()
        {
            this.root.Model.Engine.Log(LogLevel.Verbose, "Uplading failed MSI logs to OIP.");
            try
            {
                foreach (var logFileContainingVariable in this.logFileVariableNames.Reverse<string>())
                {
                    if (this.root.Model.Engine.StringVariables.Contains(logFileContainingVariable))
                    {
                        var logFilePath = this.root.Model.Engine.StringVariables[logFileContainingVariable];
                        if (File.Exists(logFilePath))
                        {
                            // FileShare.ReadWrite lets the log be read while another process still
                            // holds it open for writing.
                            using (var fileStream = File.Open(logFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                            using (var streamReader = new StreamReader(fileStream))
                            {
                                OipClient.Instance.Event("Orion Bootstrapper Application", "FailedMSI", streamReader.ReadToEnd(), true);
                            }

                            logFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Microsoft SQL Server\\120\\Setup Bootstrap\\Log\\Summary.txt");
                            if (!File.Exists(logFilePath))
                            {
                                logFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Microsoft SQL Server\\120\\Setup Bootstrap\\Log\\Summary.txt");
                                if (!File.Exists(logFilePath))
                                {
                                    continue;
                                }
                            }

                            using (var fileStream = File.Open(logFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                            using (var streamReader = new StreamReader(fileStream))
                            {
                                OipClient.Instance.Event("Orion Bootstrapper Application", "SQLSummaryTxt", streamReader.ReadToEnd(), true);
                            }
                            // Stops after the first log for which the summary was also found.
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.root.Model.Engine.Log(LogLevel.Error, "Unable to upladoad failed MSI logs to OIP, ex:" + ex);
                OipClient.Instance.Event("Orion Bootstrapper Application", "FailedMSI", "Unable to upload logs");
            }
        }

        /// <summary>
        /// Reports the finish with the recorded restart value, asks the engine to restart when any
        /// package requested one, and flushes pending telemetry events.
        /// </summary>
        private void Shutdown(object sender, ShutdownEventArgs e)
        {
            this.root.ReportTelemetry("Finished", "Finished/Restart=" + this.root.Model.Restart, string.Empty, true, 0, false);

            if (ApplyRestart.None != this.root.Model.Restart)
            {
                this.root.Model.Engine.Log(LogLevel.Verbose,
                    String.Format(@"Shutting down.  Restart: {0}", this.root.Model.Restart));
                e.Result = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result.Restart;
            }
            else
            {
                this.root.Model.Engine.Log(LogLevel.Verbose, "Shutting down without restart.");
            }
            OipClient.Instance.FinishEventsTransmission();
        }

        /// <summary>
        /// Only logs the engine's proposed result and the shutdown reasons; e.Result is left as it
        /// came.
        /// </summary>
        protected void SystemShutdown(object sender, SystemShutdownEventArgs e)
        {
            this.root.Model.Engine.Log(LogLevel.Verbose,
                String.Format(@"SystemShutdown result: {0}", e.Result));
            this.root.Model.Engine.Log(LogLevel.Verbose,
                String.Format(@"SystemShutdown reasons: {0}", e.Reasons));
        }

        /// <summary>
        /// After a successful apply, copies every file from the folder of each installed MSI
        /// package into one flat Installers folder under common application data, overwriting files
        /// of the same name. When names repeat across folders, the last copy wins. A failing
        /// package is logged and reported and the others continue; an error before the loop is only
        /// reported.
        /// </summary>
        private void CopyCachedComponentsDirectories()
        {
            try
            {
                var applicationDataHelper = new ApplicationDataHelper();
                var allMsiPackages = applicationDataHelper.GetInstalledMsiPackages();
                var orionInstallerFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"ValteMex\Installers");
                Directory.CreateDirectory(orionInstallerFolder);

                foreach (var msi in allMsiPackages)
                {
                    try
                    {
                        // Copies the whole containing directory, not just the MSI, so files
                        // installed beside the package travel with it.
                        var dirInfo = new DirectoryInfo(Path.GetDirectoryName(msi));
                        foreach (var msidata in dirInfo.EnumerateFiles())
                        {
                            var dataCopiedFile = Path.Combine(orionInstallerFolder, msidata.Name);
                            this.root.Model.Engine.Log(LogLevel.Verbose, $"Copying MSI {msidata} to {dataCopiedFile}");
                            File.Copy(msidata.FullName, dataCopiedFile, true);
                        }
                    }
                    catch (Exception e)
                    {
                        var text = $"Copying MSI failed, ex: {e}";
                        OipClient.Instance.Event("Orion Bootstrapper Application", "MainWindow", text);
                        this.root.Model.Engine.Log(LogLevel.Error, text);
                    }
                }
            }
            catch (Exception e)
            {
                OipClient.Instance.Event("Orion Bootstrapper Application", "MainWindow", $"CopyMsiInstallers failed, ex: {e}");
            }
        }

        /// <summary>
        /// Copies the logs named by the log variables, plus the configuration wizard log, into a
        /// new timestamped folder under common application data. CreateDiagnosticsFile runs first,
        /// whether or not the copy succeeds. FileInfo.CopyTo does not overwrite, so a file name
        /// already in the folder, for example a variable listed twice after replanning, throws and
        /// ends the remaining copies. Errors are logged, not rethrown.
        /// </summary>
        public void CopyLogFiles()
        {
            // The folder name uses the pattern yyyy-MM-dd_hhmmss, so calls in different seconds
            // get separate folders.
            string newLogFileDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                String.Format(@"ValteMex\Logs\Orion\Install\{0}", DateTime.Now.ToString(@"yyyy-MM-dd_hhmmss")));
            this.root.Model.Engine.Log(LogLevel.Verbose,
                String.Format(@"Copying logs to: {0}", newLogFileDirectory));
            CreateDiagnosticsFile();

            try
            {
                if (!Directory.Exists(newLogFileDirectory))
                {
                    Directory.CreateDirectory(newLogFileDirectory);
                }

                foreach (var logFileContainingVariable in this.logFileVariableNames)
                {
                    if (this.root.Model.Engine.StringVariables.Contains(logFileContainingVariable))
                    {
                        var logFilePath = this.root.Model.Engine.StringVariables[logFileContainingVariable];
                        // A variable whose path no longer exists is skipped, and the loop moves on
                        // to the next name.
                        if (!File.Exists(logFilePath))
                        {
                            continue;
                        }

                        var logFileInfo = new FileInfo(logFilePath);
                        logFileInfo.CopyTo(Path.Combine(newLogFileDirectory, logFileInfo.Name));
                    }
                }

                //Copy ConfigurationWizardLog file
                var configWizLogPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                                    @"ValteMex\Logs\Orion\ConfigurationWizard.log");
                if (File.Exists(configWizLogPath))
                {
                    var configWizLogInfo = new FileInfo(configWizLogPath);
                    configWizLogInfo.CopyTo(Path.Combine(newLogFileDirectory, configWizLogInfo.Name));
                }
            }
            catch (Exception ex)
            {
                this.root.Model.Engine.Log(LogLevel.Error, String.Format(@"Failed to copy the logs.  Error = " + ex.Message));
            }
        }


        /// <summary>
        /// Writes a small XML manifest named Installer.Diagnostics into the install directory. It
        /// names the install logs folder, a *.log* pattern and an output folder. File.CreateText
        /// replaces any existing file. Write failures are logged as a warning and ignored.
        /// </summary>
        private void CreateDiagnosticsFile()
        {
            string diagnosticsfile = Path.Combine(this.root.Model.InstallDirectory, @"Installer.Diagnostics");
            try
            {
                using (StreamWriter sw = File.CreateText(diagnosticsfile))
                {
                    sw.WriteLine(@"<?xml version='1.0' encoding='utf-8' ?>");
                    sw.WriteLine(@"<diagnostics Description='Universal Installer Diagnostics'>");
                    sw.WriteLine(@"<files Description='Install Files' SourceFolder='%ALLUSERSPROFILE%\Application Data\ValteMex\Logs\Orion\Install' Source='*.log*' OutputFolder='LogFiles\Installer' IncludeSubDirectories='True'/>");
                    sw.WriteLine(@"</diagnostics>");
                }
            }
            catch (Exception ex)
            {
                this.root.Model.Engine.Log(LogLevel.Error, string.Format(@"Warning: Unable to create diagnostics file: {0}.  Error: {1} ", diagnosticsfile, ex.Message));
            }
        }

        /// <summary>
        /// Adds two telemetry pairs and one report for a package step. For example, prefix
        /// "Execute", id "Pkg", time 1234.5 and result 0 give ExecuteTime_Pkg = "1234.5" and
        /// ExecuteResult_Pkg = "0x0"; a result of -1 gives "0xffffffff". The time text follows the
        /// current culture, and the report receives the time truncated to int. The lock groups the
        /// three updates against other callers locking this instance.
        /// </summary>
        private void AddPackageTelemetry(string prefix, string id, double time, int result)
        {
            lock (this)
            {
                string key = String.Format(@"{0}Time_{1}", prefix, id);
                string value = time.ToString();
                this.root.Model.Telemetry.Add(new KeyValuePair<string, string>(key, value));

                key = String.Format(@"{0}Result_{1}", prefix, id);
                value = "0x" + result.ToString("x");
                this.root.Model.Telemetry.Add(new KeyValuePair<string, string>(key, value));
                this.root.ReportTelemetry("PackageInstall", string.Format("{0}/{1}", prefix, id), result.ToString("x"), result == 0, (int)time, false);
            }
        }

        private void PlanLayout()
        {
            if (string.IsNullOrEmpty(this.root.Model.Command.LayoutDirectory))
            {
                // Without a layout directory on the command line, the current directory becomes
                // the default; with full UI the user may pick another folder.
                this.root.Model.LayoutDirectory = System.IO.Directory.GetCurrentDirectory();
                if (Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Display.Full == this.root.Model.Command.Display)
                {
                    // The dialog runs on the application dispatcher. OK stores the chosen folder
                    // and plans; any other answer closes the window instead of planning.
                    OrionBootstrapperApplication.Dispatcher.Invoke(new Action(() =>
                    {
                        System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog() { RootFolder = Environment.SpecialFolder.MyComputer, SelectedPath = this.root.Model.LayoutDirectory };
                        var result = dialog.ShowDialog();
                        if (System.Windows.Forms.DialogResult.OK == result)
                        {
                            this.root.Model.LayoutDirectory = dialog.SelectedPath;
                            this.root.Model.Plan(this.root.Model.Command.Action);
                        }
                        else // close the window to cancel out.
                        {
                            OrionBootstrapperApplication.View.Close();
                        }
                    }));
                }
            }
            else
            {
                // A directory given on the command line is used directly, and the plan starts
                // without asking.
                this.root.Model.LayoutDirectory = this.root.Model.Command.LayoutDirectory;
                this.root.Model.Plan(this.root.Model.Command.Action);
            }
        }

        /// <summary>
        /// Engine statuses follow the HRESULT convention: zero or positive means success. For
        /// example, 0 gives true and -1 gives false.
        /// </summary>
        private static bool Succeeded(int status)
        {
            return 0 <= status;
        }
    }
}
