/*
 * Drives a WiX bootstrapper application from start to exit. Run parses the command line, starts
 * telemetry through OipClient, and may run an external updater. It then checks for warnings and
 * blockers, subscribes to every engine event, runs detection, and shows the WPF wizard unless the
 * install is silent. The engine callbacks mostly forward one telemetry event each. The
 * cache-acquire pair shares the static PackageIdToSource map to copy each acquired package source
 * into a folder under common application data. Every path out of Run, including the early returns
 * and rethrown exceptions, reaches the finally block, which flushes telemetry and hands the
 * model's result code to Engine.Quit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using System.DirectoryServices.ActiveDirectory;
using System.Diagnostics;
using System.Globalization;
using System.Management;
using System.Net.NetworkInformation;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Application = System.Windows.Application;
using Exception = System.Exception;
using IOPath = System.IO.Path;
using Thread = System.Threading.Thread;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Orion.Installer.ViewModels;
using ValteMex.Orion.Installer.WarningAndBlockerDetection;

namespace ValteMex.Orion.Installer
{
    using Microsoft.Win32;
    using ValteMex.OrionImprovement.Client;

    public class OrionBootstrapperApplication : Microsoft.Tools.WindowsInstallerXml.Bootstrapper.BootstrapperApplication
    {
        /// <summary>
        /// Main wizard window, set on the Run thread just before the dispatcher loop starts. It
        /// stays null for silent installs and for runs that stop before the UI is built.
        /// </summary>
        public static MainWindow View { get; private set; }

        /// <summary>
        /// Dispatcher of the thread that executes Run, captured before any window is created. It
        /// stays null when Run returns early at the blocker or configuration-file checks.
        /// </summary>
        public static Dispatcher Dispatcher { get; private set; }

        /// <summary>
        /// Shared state for the whole run, filled by the command-line parser. Its Result becomes
        /// the exit code passed to Engine.Quit, and it stays null only if construction fails.
        /// </summary>
        private Model model;

        /// <summary>
        /// Entry point called by the engine on the bootstrapper thread. Because the UI branch calls
        /// Dispatcher.Run, this method does not return until the dispatcher loop ends. The order of
        /// steps matters: the model and command line come first, telemetry next, and event
        /// subscriptions before Engine.Detect so detection callbacks reach the handlers.
        /// </summary>
        protected override void Run()
        {
            var installStartTimestamp = DateTime.Now;
            string bootstrapAssembly = null;

            try
            {
                // CodeBase is read inside the try so a failure is caught by the outer handler and
                // still reaches the finally block.
                bootstrapAssembly = Assembly.GetExecutingAssembly().CodeBase;
                Engine.Log(LogLevel.Standard, $"Starting Bootstrapper. Assembly CodeBase:{bootstrapAssembly}");

                // Registered first so exceptions on any thread, including the update-polling task,
                // are logged and sent as telemetry.
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                
                this.Engine.Log(LogLevel.Standard, "Running the WiX BA.");

                this.Engine.Log(LogLevel.Standard, "Instantiating Model...");
                // The model must exist before the command-line parser, the session id and the
                // finally block's exit code can use it.
                this.model = new Model(this);

                // Parse command line.
                var commandLineParser = new CommandLineParser(model);
                // Fills model values such as SessionId, Update, IsSilentInstall and the -cfg file
                // name, which every later step reads.
                commandLineParser.Parse();

                // Runs before OipClient is started and before any telemetry event is sent.
                new CompatibilityManager().Initialize();

                // A session id from the command line ties these events to an existing session. An
                // empty or missing one gets a fresh GUID string, so every run has an id.
                OipClient.Initialize(!string.IsNullOrEmpty(model.SessionId) ? model.SessionId : Guid.NewGuid().ToString());

                // first log important information about app and environment for later reference
                var installStartUtcTimestamp = installStartTimestamp.ToUniversalTime();
                // The format specifier "u" prints the same sortable pattern for both values. Only
                // the UTC one has really been converted, so the two readings differ by the
                // machine's UTC offset.
                var message = $"The Installer has been initiated. UTC Time: {installStartUtcTimestamp:u}, Local Time: {installStartTimestamp:u}.";
                var version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                OipClient.Instance.Event("Orion Bootstrapper Application", "Version", version, recordCountForSesion:true);
                OipClient.Instance.Event("Orion Bootstrapper Application", "Started", message, recordCountForSesion: true);
                OipClient.Instance.Event("Orion Bootstrapper Application", "BootstrapperExe", this.model.BootstrapperFilename, recordCountForSesion: true);
                // Logs two registry values to the engine log and to telemetry; see
                // LogRebootRegistryValues.
                LogRebootRegistryValues();

                // check for ValteMex Orion Installer updates
                if (this.model.Update)
                {
                    OipClient.Instance.Event("Orion Bootstrapper Application", "Run", "Calling CheckForUpdate");
                    // Blocks until the updater process exits. If the updater creates the named
                    // mutex meanwhile, the polling task inside CheckForUpdate ends this process
                    // and the next line never runs.
                    CheckForUpdate();
                    OipClient.Instance.Event("Orion Bootstrapper Application", "Run", "CheckForUpdate completed");
                }

                // Sent after the update check, so it is missing when the update path terminates
                // the process.
                OipClient.Instance.Event("Orion Bootstrapper Application", "BootsrapperId", this.model.BootstrapperId, recordCountForSesion: true);

                //performs all the detection for warnings and blockers
                bool bGuiShutdown = WarningAndBlockerDetection.WarningAndBlockerDetection.Detect(Engine);

                //Once we detect warnings or blockers we shutdown the install process
                if (bGuiShutdown)
                {
                    // Flushes pending events before the early return. The finally block still runs
                    // afterwards, flushes again and quits the engine with model.Result.
                    OipClient.Instance.FinishEventsTransmission();
                    return;
                }

                // Only a non-empty -cfg value is checked. An empty value skips the check and a
                // named file that is missing stops the run before any UI is built.
                if (!String.IsNullOrEmpty(model.ConfigurationWizardSettingsFileName) && !File.Exists(model.ConfigurationWizardSettingsFileName))
                {
                    var msg = $"ERROR: The file for command-line argument -cfg:{model.ConfigurationWizardSettingsFileName} does not exist!";
                    model.Engine.Log(LogLevel.Error, msg);
                    OipClient.Instance.Event("Orion Bootstrapper Application", "DisplayMessage", msg, recordCountForSesion: false);
                    OipClient.Instance.FinishEventsTransmission();
                    return;
                }
                
                // Must be captured on this thread before the MainWindow is created, because the
                // window and Dispatcher.Run both belong to this dispatcher.
                Dispatcher = Dispatcher.CurrentDispatcher;

                this.Engine.Log(LogLevel.Standard, "Instantiating RootViewModel...");

                // Built before the engine events are hooked and before Detect, so the wizard's
                // view models exist when detection results come back.
                RootViewModel rootViewModel = new RootViewModel(model);
                rootViewModel.Telemetry += ViewModel_Telemetry;

                // Every engine event gets a handler, and most handlers only forward a telemetry
                // line. These subscriptions must come before Engine.Detect, or the detect
                // callbacks would fire with no handler attached.
                this.ApplyBegin += new EventHandler<ApplyBeginEventArgs>(BSApplyBegin); ;
                this.ApplyComplete += new EventHandler<ApplyCompleteEventArgs>(BSApplyComplete);
                this.ApplyPhaseCount += new EventHandler<ApplyPhaseCountArgs>(BSApplyPhaseCount);
                this.CacheAcquireBegin += new EventHandler<CacheAcquireBeginEventArgs>(BSCacheAcquireBegin);
                this.CacheAcquireComplete += new EventHandler<CacheAcquireCompleteEventArgs>(BSCacheAcquireComplete);
                this.CacheAcquireProgress += new EventHandler<CacheAcquireProgressEventArgs>(BSCacheAcquireProgress);
                this.CacheBegin += new EventHandler<CacheBeginEventArgs>(BSCacheBegin);
                this.CacheComplete += new EventHandler<CacheCompleteEventArgs>(BSCacheComplete);
                this.CachePackageBegin += new EventHandler<CachePackageBeginEventArgs>(BSCachePackageBegin);
                this.CachePackageComplete += new EventHandler<CachePackageCompleteEventArgs>(BSCachePackageComplete);
                this.CacheVerifyBegin += new EventHandler<CacheVerifyBeginEventArgs>(BSCacheVerifyBegin);
                this.CacheVerifyComplete += new EventHandler<CacheVerifyCompleteEventArgs>(BSCacheVerifyComplete);
                this.DetectBegin += new EventHandler<DetectBeginEventArgs>(BSDetectBegin);
                this.DetectCompatiblePackage += new EventHandler<DetectCompatiblePackageEventArgs>(BSDetectCompatiblePackage);
                this.DetectComplete += new EventHandler<DetectCompleteEventArgs>(BSDetectComplete);
                this.DetectForwardCompatibleBundle += new EventHandler<DetectForwardCompatibleBundleEventArgs>(BSDetectForwardCompatibleBundle);
                this.DetectMsiFeature += new EventHandler<DetectMsiFeatureEventArgs>(BSDetectMsiFeature);
                this.DetectPackageBegin += new EventHandler<DetectPackageBeginEventArgs>(BSDetectPackageBegin);
                this.DetectPackageComplete += new EventHandler<DetectPackageCompleteEventArgs>(BSDetectPackageComplete);
                this.DetectPriorBundle += new EventHandler<DetectPriorBundleEventArgs>(BSDetectPriorBundle);
                this.DetectRelatedBundle += new EventHandler<DetectRelatedBundleEventArgs>(BSDetectRelatedBundle);
                this.DetectRelatedMsiPackage += new EventHandler<DetectRelatedMsiPackageEventArgs>(BSDetectRelatedMsiPackage);
                this.DetectTargetMsiPackage += new EventHandler<DetectTargetMsiPackageEventArgs>(BSDetectTargetMsiPackage);
                this.DetectUpdate += new EventHandler<DetectUpdateEventArgs>(BSDetectUpdate);
                this.DetectUpdateBegin += new EventHandler<DetectUpdateBeginEventArgs>(BSDetectUpdateBegin);
                this.DetectUpdateComplete += new EventHandler<DetectUpdateCompleteEventArgs>(BSDetectUpdateComplete);
                this.Elevate += new EventHandler<ElevateEventArgs>(BSElevate);
                this.Error += new EventHandler<Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs>(BSErrorHandler);
                this.ExecuteBegin += new EventHandler<ExecuteBeginEventArgs>(BSExecuteBegin);
                this.ExecuteComplete += new EventHandler<ExecuteCompleteEventArgs>(BSExecuteComplete);
                this.ExecuteFilesInUse += new EventHandler<ExecuteFilesInUseEventArgs>(BSExecuteFileInUse);
                this.ExecuteMsiMessage += new EventHandler<ExecuteMsiMessageEventArgs>(BSExecuteMsiMessage);
                this.ExecutePackageBegin += new EventHandler<ExecutePackageBeginEventArgs>(BSExecutePackageBegin);
                this.ExecutePackageComplete += new EventHandler<ExecutePackageCompleteEventArgs>(BSExecutePackageComplete);
                this.ExecutePatchTarget += new EventHandler<ExecutePatchTargetEventArgs>(BSExecutePatchTarget);
                this.ExecuteProgress += new EventHandler<ExecuteProgressEventArgs>(BSExecuteProgress);
                this.LaunchApprovedExeBegin += new EventHandler<LaunchApprovedExeBeginArgs>(BSLaunchApprovedExeBegin);
                this.LaunchApprovedExeComplete += new EventHandler<LaunchApprovedExeCompleteArgs>(BSLaunchApprovedExeComplete);
                this.PlanBegin += new EventHandler<PlanBeginEventArgs>(BSPlanBegin);
                this.PlanCompatiblePackage += new EventHandler<PlanCompatiblePackageEventArgs>(BSPlanCompatiblePackage);
                this.PlanComplete += new EventHandler<PlanCompleteEventArgs>(BSPlanComplete);
                this.PlanMsiFeature += new EventHandler<PlanMsiFeatureEventArgs>(BSPlanMsiFeature);
                this.PlanPackageBegin += new EventHandler<PlanPackageBeginEventArgs>(BSPlanPackageBegin);
                this.PlanPackageComplete += new EventHandler<PlanPackageCompleteEventArgs>(BSPlanPackageComplete);
                this.PlanRelatedBundle += new EventHandler<PlanRelatedBundleEventArgs>(BSPlanRelatedBundle);
                this.PlanTargetMsiPackage += new EventHandler<PlanTargetMsiPackageEventArgs>(BSPlanTargetMsiPackage);
                this.Progress += new EventHandler<Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ProgressEventArgs>(BSProgress);
                this.RegisterBegin += new EventHandler<RegisterBeginEventArgs>(BSRegisterBegin);
                this.RegisterComplete += new EventHandler<RegisterCompleteEventArgs>(BSRegisterComplete);
                this.ResolveSource += new EventHandler<ResolveSourceEventArgs>(BSResolveSource);
                this.RestartRequired += new EventHandler<RestartRequiredEventArgs>(BSRestartRequired);
                this.Shutdown += new EventHandler<ShutdownEventArgs>(BSShutdown);
                this.Startup += new EventHandler<Microsoft.Tools.WindowsInstallerXml.Bootstrapper.StartupEventArgs>(BSStartup);
                this.SystemShutdown += new EventHandler<SystemShutdownEventArgs>(BSSystemShutdown);
                this.UnregisterBegin += new EventHandler<UnregisterBeginEventArgs>(BSUnregisterBegin);
                this.UnregisterComplete += new EventHandler<UnregisterCompleteEventArgs>(BSUnregisterComplete);

                // Only logs the exception. Handled is left unset, so WPF still treats it as
                // unhandled.
                Dispatcher.UnhandledException += Dispatcher_UnhandledException;

                this.Engine.Log(LogLevel.Verbose, "Call Engine.Detect...");
                // Starts the engine's detection phase. The Detect* handlers below receive its
                // per-package and bundle results.
                this.Engine.Detect();

                // Writes the engine's built-in variables at Debug level; see DumpVariables.
                DumpVariables();

                //if user didn't pass in /q switch for silent install we will create the UI and display it
                this.Engine.Log(LogLevel.Standard,
                    $"IsSilentInstall: {model.IsSilentInstall}");

                // Runs for both silent and UI installs, so a waiting splash screen is released
                // either way. It adds a fixed half-second pause before the window appears.
                HideSplashScreen();

                // if silent install then we will skip creating a UI and displays the windows for the install
                if (!this.model.IsSilentInstall)
                {
                    // Looks like we are doing everything we need, time to create a UI.
                    this.Engine.Log(LogLevel.Standard, "Creating a UI...");
                    // From here on Run stays inside the dispatcher loop until the UI shuts it
                    // down.
                    OipClient.Instance.Event("Orion Bootstrapper Application", "Creating", $"UI will be presented");

                    // A resume after a reboot skips the earlier wizard pages, because those
                    // choices were already made before the restart.
                    if (this.Command.Resume == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ResumeType.Reboot)
                    {
                        // If we've rebooted already as part of this install, then we'll jump to the install progress page
                        this.Engine.Log(LogLevel.Verbose, "Moving straight to the progress page after a reboot.");
                        OipClient.Instance.Event("Orion Bootstrapper Application", "Information", "Moving straight to the progress page after a reboot.");

                        // None is only a starting value. The loop below replaces it with the page
                        // of each navigation item in turn.
                        WizardStep step = WizardStep.None;
                        // Steps the left-pane navigation forward one item at a time. When the loop
                        // ends, step holds ProgressStep and the navigation sits on that item, so
                        // the pane and the shown page agree.
                        while (step != WizardStep.ProgressStep)
                        {
                            // NextItem is called before the window exists, so the page change is
                            // not drawn yet. ShowPage applies it after Show.
                            step = rootViewModel.LeftPaneNavigationViewModel.NextItem().Page;
                        }

                        // The window must be shown before ShowPage so the requested page loads
                        // into a visible window.
                        View = new MainWindow(rootViewModel);
                        View.Show();
                        View.ShowPage(step);

                        // Blocks here and pumps WPF messages until the dispatcher is shut down.
                        Dispatcher.Run();
                    }
                    else
                    {
                        // Normal path through the UI subsystem, so we'll pop up the Welcome Page
                        OipClient.Instance.Event("Orion Bootstrapper Application", "Information", $"Creating main window.");
                        // The normal path shows the window on its default page with no navigation
                        // calls first.
                        View = new MainWindow(rootViewModel);
                        View.Show();

                        // Same blocking message loop as the reboot branch. Run continues past this
                        // line only after the UI ends the dispatcher.
                        Dispatcher.Run();
                    }
                }

                // Also reached right after detection on silent installs, since no dispatcher loop
                // runs there.
                this.Engine.Log(LogLevel.Standard, "Exiting UI.");
            }
            catch (Exception e)
            {
                // Appends the exception text to a fixed file path before rethrowing. The finally
                // block still sends the completion event and calls Engine.Quit.
                File.AppendAllText(@"C:\OrionBootstrapperApplication.txt", e.ToString());
                throw;
            }
            finally
            {
                // Measured from the timestamp taken at the first line of Run, so it covers the
                // update check, the UI and any early return.
                var currentRunTime = DateTime.Now - installStartTimestamp;
                // Only the hour, minute and second parts of the TimeSpan are printed, so whole
                // days are dropped. For example, a run of 1 hour 2 minutes 3 seconds gives 1, 2
                // and 3.
                var message = $"Bootstrapper exiting now. Total Run Time: {currentRunTime.Hours} hours {currentRunTime.Minutes} minutes{currentRunTime.Seconds} seconds.";
                OipClient.Instance.Event("Orion Bootstrapper Application", "Completed", message, recordCountForSesion: true);
                OipClient.Instance.FinishEventsTransmission();
                // A null model means Run failed before or during Model construction, so -1 is
                // passed as the exit code. Otherwise the model's Result is passed unchanged.
                this.Engine.Quit(this.model == null ? -1 : this.model.Result);
            }
        }

        /// <summary>
        /// Wraps UninstallStringDecorator.Decorate so any exception becomes a telemetry event
        /// instead of reaching the caller.
        /// </summary>
        private void UpdateUninstallStrings()
        {
            try
            {
                UninstallStringDecorator.Decorate();
            }
            catch (Exception e) 
            {
                OipClient.Instance.Event("Orion Bootstrapper Application", "Decorator failed", e.ToString());
            }
        }

        /// <summary>
        /// Reads two machine-wide values under HKLM and reports each one to both the engine log and
        /// telemetry. A missing value is reported as an empty string.
        /// </summary>
        public void LogRebootRegistryValues()
        {
            // Session Manager's PendingFileRenameOperations is the standard Windows value that
            // lists file renames and deletes queued for the next boot.
            var regFirst = GetRegistryValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Session Manager\", "PendingFileRenameOperations");
            Engine.Log(LogLevel.Standard, $"PendingFileRenameOperations: {regFirst}");

            var regSecond = GetRegistryValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Updates", @"UpdateExeVolatile");
            Engine.Log(LogLevel.Standard, $"UpdateExeVolatile: {regSecond}");

            // The engine log gets the values first. Telemetry then gets each as its own event,
            // with the value name as the event action.
            OipClient.Instance.Event("Orion Bootstrapper Application", "PendingFileRenameOperations", regFirst);
            OipClient.Instance.Event("Orion Bootstrapper Application", "UpdateExeVolatile", regSecond);
        }

        /// <summary>
        /// Returns the value's ToString form, or String.Empty when the key or the value does not
        /// exist.
        /// </summary>
        private string GetRegistryValue(string key, string name)
        {
            // Passing null as the default makes a missing value return null. A missing key also
            // returns null, so both cases fall into the empty-string branch.
            var val = Registry.GetValue(key, name, null);
            if (val == null)
                return String.Empty;

            return val.ToString();
        }

        /// <summary>
        /// Copies file from path into the user's temp folder under the same file name and returns
        /// the copied file's full path. Any older copy already there is cleared first.
        /// </summary>
        private string MoveFile(string path, string file)
        {
            // The source name is combined as given, so file must be a bare file name, not a path.
            var sourceFile = IOPath.Combine(path, file);
            var tempPath = IOPath.GetTempPath();
            // The destination keeps the original file name, so repeated runs always target the
            // same temp path.
            var destFile = IOPath.Combine(tempPath, file);
            
            // try delete file 4-times with splay 1000 ms. If all fails just move file to not rewrite it
            for (var retry = 3; retry >= 0; retry--)
            {
                // The loop runs with retry at 3, 2, 1 and 0, which gives four delete attempts at
                // most, each failure followed by a one-second sleep.
                try
                {
                    // A missing destination counts as success and leaves the loop at once through
                    // the break below.
                    if (File.Exists(destFile))
                        File.Delete(destFile);
                }
                catch (Exception e)
                {
                    OipClient.Instance.Event("Orion Bootstrapper Application", "MoveFile", e.ToString());
                    this.Engine.Log(LogLevel.Standard, $"Can't delete file {destFile}, ex: {e}");
                    // Only the fourth failure, with retry at 0, tries to move the locked file
                    // aside to a new temp file name. That leaves the destination name free for the
                    // copy.
                    if (retry == 0)
                        File.Move(destFile, IOPath.GetTempFileName());
                    Thread.Sleep(1000);
                    // Skips the break, so the loop retries. After the retry-0 pass the loop ends
                    // and execution falls through to the copy.
                    continue;
                }
                // Reached only after a delete that succeeded or found nothing to delete.
                break;
            }

            // Overwrite is true, so any file still at the destination is replaced. A failure here
            // propagates to the caller.
            File.Copy(sourceFile, destFile, true);

            return destFile;
        }
        
        /// <summary>
        /// Runs the updater executable from temp copies and waits for it to exit. Meanwhile a
        /// background task checks once a second for a named mutex; if it finds one, this process
        /// exits with code 0. Any exception is logged and swallowed, so the install continues on
        /// failure.
        /// </summary>
        private void CheckForUpdate()
        {
            // Captured by the polling lambda. The finally block sets it to false so the task stops
            // polling once the updater has finished or failed.
            var checkForSignal = true;
            try
            {
                OipClient.Instance.Event("Orion Bootstrapper Application", "Information", $"Checking updates, current version: {Assembly.GetExecutingAssembly().GetName().Version}");
                this.Engine.Log(LogLevel.Standard, "Checking updates.");
                // The updater and its config are expected next to the executing assembly.
                var currentDirectory = IOPath.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                // The config is copied before the executable, and both keep their names. This lets
                // the updater run from the temp folder with its config beside it.
                var destConfig = MoveFile(currentDirectory, "ValteMex.Orion.Updater.exe.config");
                var destExe = MoveFile(currentDirectory, "ValteMex.Orion.Updater.exe");

                // Polls on a thread-pool thread because the calling thread is blocked in
                // WaitForExit below.
                Task.Factory.StartNew(() =>
                {
                    // Re-read every second. Setting it false in the finally block ends the loop on
                    // the next pass.
                    while (checkForSignal)
                    {
                        try
                        {
                            // property BootstrapperUpdateCheckingDone is not available here yet, because of that we have to use hardcoded 92D9EE04-EBEB-46CB-860A-65D09075E668 
                            Mutex.OpenExisting(@"92D9EE04-EBEB-46CB-860A-65D09075E668");
                            this.Engine.Log(LogLevel.Standard, "Updates are found, selfterminating.");
                            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", "Updates are found, selfterminating.", recordCountForSesion: false);
                            OipClient.Instance.FinishEventsTransmission();
                            // Ends the whole process after flushing telemetry. Run's finally block
                            // and Engine.Quit do not run on this path.
                            Environment.Exit(0);
                        }
                        catch
                        {
                            // Mutex is not accessible which means noone has signal us about found update.
                            // Keep waiting...
                        }

                        // A one-second pause between checks. The loop can therefore run about a
                        // second after the flag is cleared before it sees the change.
                        Thread.Sleep(1000);
                    }
                });

                // The updater is started from the temp copy, not from the bootstrapper's own
                // directory.
                var startInfo = new ProcessStartInfo(destExe);
                var process = new Process { StartInfo = startInfo };
                process.Start();
                // The calling thread waits with no timeout for the updater to exit. Only the
                // background task can end the process sooner.
                process.WaitForExit();
                OipClient.Instance.Event("Orion Bootstrapper Application", "Information", "Checking updates finished. " + process.ExitCode);
                this.Engine.Log(LogLevel.Standard, "Checking updates finished: " + process.ExitCode);
                // The temp copies are deleted only after a normal exit. An exception before this
                // point leaves them in the temp folder.
                File.Delete(destConfig);
                File.Delete(destExe);
            }
            catch (Exception e)
            {
                this.Engine.Log(LogLevel.Error, "Checking updates failed, ex: " + e);
                OipClient.Instance.Event("Orion Bootstrapper Application", "Information", "Checking updates failed. " + e);
            }
            finally
            {
                // Runs on both the normal and the failure path, so the polling task stops whenever
                // CheckForUpdate returns.
                checkForSignal = false;
            }
        }

        /// <summary>
        /// This and the one-line handlers below each send one telemetry event for the engine
        /// callback they are subscribed to, adding fields such as Result or Status where the
        /// arguments have them.
        /// </summary>
        public void BSApplyBegin(object sender, ApplyBeginEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSApplyBegin called. " + e.Result);
        }

        public void BSApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSApplyComplete called. " + e.Result);
        }

        public void BSApplyPhaseCount(object sender, ApplyPhaseCountArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSApplyPhaseCount called.");
        }

        /// <summary>
        /// Records where each package or container is acquired from. BSCacheAcquireComplete then
        /// copies that source.
        /// </summary>
        public void BSCacheAcquireBegin(object sender, CacheAcquireBeginEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSCacheAcquireBegin called.");
            // Only the first source seen for an id is kept, because Dictionary.Add would throw on
            // a duplicate key.
            if (!PackageIdToSource.ContainsKey(e.PackageOrContainerId))
            {
                PackageIdToSource.Add(e.PackageOrContainerId, e.Source);
            }
        }

        /// <summary>
        /// Copies the source recorded at acquire begin into an Installers folder under common
        /// application data, overwriting any file of the same name. Each attempt is written to the
        /// shared install log file.
        /// </summary>
        public void BSCacheAcquireComplete(object sender, CacheAcquireCompleteEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSCacheAcquireComplete called.");
            // Ids that never reached BSCacheAcquireBegin have no recorded source and are skipped.
            if (!PackageIdToSource.ContainsKey(e.PackageOrContainerId)) return;

            try
            {
                // Ensures the log folder exists before AppendText opens the file, since AppendText
                // does not create missing directories.
                Directory.CreateDirectory(logsDirectory);

                // Opened in append mode, so every package adds lines to the same per-run log file
                // named in the static logFile field.
                using (StreamWriter file = File.AppendText(logFile))
                {
                    file.WriteLine("BSCacheAcquireBegin copying: " + PackageIdToSource[e.PackageOrContainerId]);
                    try
                    {
                        var fileName = IOPath.GetFileName(PackageIdToSource[e.PackageOrContainerId]);
                        // Only the file name of the source is kept. Sources with the same file
                        // name from different folders therefore land on one destination, and the
                        // last copy wins.
                        var destPath = IOPath.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"ValteMex\Installers\");
                        Directory.CreateDirectory(destPath);
                        var destination = IOPath.Combine(destPath, fileName);
                        file.WriteLine("BSCacheAcquireBegin destination: " + destination);
                        // Overwrite is true, so re-running the installer refreshes an earlier
                        // copy.
                        File.Copy(PackageIdToSource[e.PackageOrContainerId], destination, true);
                    }
                    catch (Exception ex)
                    {
                        // A copy failure is written both to telemetry and to the open log file.
                        // The other packages are still processed on their own callbacks.
                        OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSCacheAcquireComplete Failed, ex: " + ex);
                        file.WriteLine("BSCacheAcquireBegin failed: " + ex);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached when the log folder or log file cannot be opened, so this failure is
                // reported only to telemetry.
                OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSCacheAcquireComplete Failed, ex: " + ex);
            }
        }

        public void BSCacheAcquireProgress(object sender, CacheAcquireProgressEventArgs e)
        {
        }

        public void BSCacheBegin(object sender, CacheBeginEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSCacheBegin called.");
        }

        public void BSCacheComplete(object sender, CacheCompleteEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSCacheComplete called.");
        }

        public void BSCachePackageBegin(object sender, CachePackageBeginEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSCachePackageBegin called.");
        }

        public void BSCachePackageComplete(object sender, CachePackageCompleteEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSCachePackageComplete called.");
        }

        public void BSCacheVerifyBegin(object sender, CacheVerifyBeginEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSCacheVerifyBegin called.");
        }

        public void BSCacheVerifyComplete(object sender, CacheVerifyCompleteEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSCacheVerifyComplete called.");
        }

        public void BSDetectBegin(object sender, DetectBeginEventArgs e)
        {
        }

        public void BSDetectCompatiblePackage(object sender, DetectCompatiblePackageEventArgs e)
        {
            // Includes both package ids and the engine's Result so the compatible-package decision
            // can be traced.
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSDetectCompatiblePackage called.  Compatible Package ID: " + e.CompatiblePackageId + @" Package ID: " + e.PackageId + @" Result: " + e.Result);

        }

        public void BSDetectComplete(object sender, DetectCompleteEventArgs e)
        {
        }

        public void BSDetectForwardCompatibleBundle(object sender, DetectForwardCompatibleBundleEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" XYZ called.");
        }

        public void BSDetectMsiFeature(object sender, DetectMsiFeatureEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSDetectForwardCompatibleBundle called.");
        }

        public void BSDetectPackageBegin(object sender, DetectPackageBeginEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", $"DetectPackageBegin {e.PackageId}");
        }

        public void BSDetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
        {
            // Carries the detected State of each package, which shows what the engine found
            // installed.
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", $"DetectPackageComplete {e.PackageId} State={e.State}");
        }

        public void BSDetectPriorBundle(object sender, DetectPriorBundleEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSDetectPriorBundle called.");
        }

        public void BSDetectRelatedBundle(object sender, DetectRelatedBundleEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSDetectRelatedBundle called.");
        }

        public void BSDetectRelatedMsiPackage(object sender, DetectRelatedMsiPackageEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSDetectRelatedMsiPackage called.");
        }

        public void BSDetectTargetMsiPackage(object sender, DetectTargetMsiPackageEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSDetectTargetMsiPackage called.");
        }

        public void BSDetectUpdate(object sender, DetectUpdateEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSDetectUpdate called.");
        }

        public void BSDetectUpdateBegin(object sender, DetectUpdateBeginEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSDetectUpdateBegin called.");

        }

        public void BSDetectUpdateComplete(object sender, DetectUpdateCompleteEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSDetectUpdateComplete called.");

        }

        public void BSElevate(object sender, ElevateEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSElevate called.");

        }

        public void BSErrorHandler(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSErrorHandler called. " + e.ErrorMessage);
        }
        
        public void BSExecuteBegin(object sender, ExecuteBeginEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSExecuteBegin called");

        }

        public void BSExecuteComplete(object sender, ExecuteCompleteEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSExecuteComplete called. Status: " + e.Status);
        }

        public void BSExecuteFileInUse(object sender, ExecuteFilesInUseEventArgs e)
        {
            // Lists every file the engine reports as in use, joined with spaces, and is not
            // counted for the session.
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", $"ExecuteFileInUse called {String.Join(" ", e.Files)}", recordCountForSesion: false);
        }

        public void BSExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e)
        {
        }

        public void BSExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSExecutePackageBegin called.");

        }

        public void BSExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs e)
        {
            // Status and Restart show the result of each package and whether it needs a reboot.
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", $"ExecutePackageComplete {e.PackageId} Status={e.Status} Restart={e.Restart} " );

        }

        public void BSExecutePatchTarget(object sender, ExecutePatchTargetEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSExecutePatchTarget called.");

        }

        public void BSExecuteProgress(object sender, ExecuteProgressEventArgs e)
        {
        }

        public void BSLaunchApprovedExeBegin(object sender, LaunchApprovedExeBeginArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSLaunchApprovedExeBegin called.");

        }

        public void BSLaunchApprovedExeComplete(object sender, LaunchApprovedExeCompleteArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSLaunchApprovedExeComplete called.");

        }

        public void BSPlanBegin(object sender, PlanBeginEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSPlanBegin called.");

        }

        public void BSPlanCompatiblePackage(object sender, PlanCompatiblePackageEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSPlanCompatiblePackage called.");

        }

        public void BSPlanComplete(object sender, PlanCompleteEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSPlanComplete called.");

        }

        public void BSPlanMsiFeature(object sender, PlanMsiFeatureEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSPlanMsiFeature called.");

        }

        public void BSPlanPackageBegin(object sender, PlanPackageBeginEventArgs e)
        {
        }

        public void BSPlanPackageComplete(object sender, PlanPackageCompleteEventArgs e)
        {
        }

        public void BSPlanRelatedBundle(object sender, PlanRelatedBundleEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSPlanRelatedBundle called.");

        }

        public void BSPlanTargetMsiPackage(object sender, PlanTargetMsiPackageEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSPlanTargetMsiPackage called.");

        }

        public void BSProgress(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ProgressEventArgs e)
        {
            // Sent on every progress callback with both the package and the overall percentage, so
            // one install can produce many events.
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @"BSProgress called. Result: " + e.Result + " Progress Percentage: " + e.ProgressPercentage + " Overall Percentage: " + e.OverallPercentage);
        }

        public void BSRegisterBegin(object sender, RegisterBeginEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSRegisterBegin called.");
        }

        public void BSRegisterComplete(object sender, RegisterCompleteEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSRegisterComplete called.");

        }

        public void BSResolveSource(object sender, ResolveSourceEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSResolveSource called.");

        }

        public void BSRestartRequired(object sender, RestartRequiredEventArgs e)
        {
            // Reports the restart type the engine gives.
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @"BSRestartRequired called. Result: " + e.Restart);

        }

        /// <summary>
        /// Flushes telemetry as the engine shuts down. Run's finally block flushes again.
        /// </summary>
        public void BSShutdown(object sender, ShutdownEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @"BSShutdown called. Result: " + e.Result);
            OipClient.Instance.FinishEventsTransmission();
        }

        public void BSStartup(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.StartupEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSStartup called.");

        }

        public void BSSystemShutdown(object sender, SystemShutdownEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @"BSSystemShutdown called. Result: " + e.Result);
        }

        public void BSUnregisterBegin(object sender, UnregisterBeginEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSUnregisterBegin called.");

        }

        public void BSUnregisterComplete(object sender, UnregisterCompleteEventArgs e)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", @" BSUnregisterComplete called.");

        }

        /// <summary>
        /// Forwards telemetry raised by RootViewModel, keeping its name, message, success flag and
        /// duration. A null argument is ignored.
        /// </summary>
        private void ViewModel_Telemetry(object sender, TelemetryEventArgs e)
        {
            if (e != null)
            {
                // DurationMs is cast to long, so any fractional milliseconds are dropped.
                OipClient.Instance.Event("Orion Bootstrapper Application", e.Name, e.Message, e.Succeeded, (long)e.DurationMs);
            }
        }

        /// <summary>
        /// Logs and reports exceptions that reach the AppDomain from any thread. It only records
        /// them and does not stop the process from ending.
        /// </summary>
        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Engine.Log(LogLevel.Error, @"Unhandled exception occured in AppDomain: " + e.ExceptionObject);
            OipClient.Instance.Event("Orion Bootstrapper Application", "Error", @"CurrentDomain_UnhandledException called: " + e.ExceptionObject, recordCountForSesion:false);
        }

        /// <summary>
        /// Reports exceptions thrown on the UI dispatcher. Handled stays false, so the dispatcher
        /// keeps its default unhandled-exception behaviour.
        /// </summary>
        void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Engine.Log(LogLevel.Error, @"Unhandled exception occured: " + e.Exception);
            OipClient.Instance.Event("Orion Bootstrapper Application", "Error", @"Dispatcher_UnhandledException called: " + e.Exception, recordCountForSesion: false);
        }

        /// <summary>
        /// Writes each listed built-in engine variable at Debug level, so the output appears only
        /// when debug logging is on.
        /// </summary>
        private void DumpVariables()
        {
            this.Engine.Log(LogLevel.Debug, "Dump WIX predefined variables:");
            // Logs "name:'value'" for a variable the engine has. Otherwise it logs "name:NO SUCH
            // VARIABLE", so a missing variable never makes the indexer throw.
            Action<string> l = s => this.Engine.Log(LogLevel.Debug, $"{s}:{(this.Engine.StringVariables.Contains(s) ? ("'" + this.Engine.StringVariables[s] + "'") : "NO SUCH VARIABLE")}");
            
            l("AdminToolsFolder");
            l("AppDataFolder");
            l("CommonAppDataFolder");
            l("CommonFilesFolder");
            l("CommonFiles64Folder");
            l("CommonFiles6432Folder");
            l("CompatibilityMode");
            l("ComputerName");
            l("Date");
            l("DesktopFolder");
            l("FavoritesFolder");
            l("FontsFolder");
            l("InstallerName");
            l("InstallerVersion");
            l("LocalAppDataFolder");
            l("LogonUser");
            l("MyPicturesFolder");
            l("NTProductType");
            l("NTSuiteBackOffice");
            l("NTSuiteDataCenter");
            l("NTSuiteEnterprise");
            l("NTSuitePersonal");
            l("NTSuiteSmallBusiness");
            l("NTSuiteSmallBusinessRestricted");
            l("NTSuiteWebServer");
            l("PersonalFolder");
            l("ProcessorArchitecture");
            l("Privileged");
            l("ProgramFilesFolder");
            l("ProgramFiles64Folder");
            l("ProgramFiles6432Folder");
            l("ProgramMenuFolder");
            l("RebootPending");
            l("SendToFolder");
            l("ServicePackLevel");
            l("StartMenuFolder");
            l("StartupFolder");
            l("SystemFolder");
            l("SystemLanguageID");
            l("TempFolder");
            l("TemplateFolder");
            l("TerminalServer");
            l("UserLanguageID");
            l("VersionMsi");
            l("VersionNT");
            l("VersionNT64");
            l("WindowsFolder");
            l("WindowsVolume");
            l("WixBundleAction");
            l("WixBundleDirectoryLayout");
            l("WixBundleElevated");
            l("WixBundleExecutePackageCacheFolder");
            l("WixBundleForcedRestartPackage");
            l("WixBundleInstalled");
            l("WixBundleLastUsedSource");
            l("WixBundleName");
            l("WixBundleManufacturer");
            l("WixBundleOriginalSource");
            l("WixBundleOriginalSourceFolder");
            l("WixBundleProviderKey");
            l("WixBundleTag");
            l("WixBundleVersion");
        }

        /// <summary>
        /// Returns true when either check finds a domain controller: this host listed among the
        /// current domain's controllers, or a WMI DomainRole of 4 or 5. Any exception stops further
        /// checks and keeps the flags set so far. A machine outside a domain therefore usually
        /// returns false.
        /// </summary>
        private static bool CheckRegistryDomainController()
        {
            var isOrionOnDomainController = false;
            var isDomainControllerByRegistryTest = false;

            try
            {
                var networkMgmt = IPGlobalProperties.GetIPGlobalProperties();
                // The DNS domain name from the IP configuration is used to build a fully qualified
                // host name.
                var domainName = networkMgmt.DomainName;

                var hostname = Dns.GetHostName();
                // Appends the domain when it is missing. For example, host "srv01" with domain
                // "corp.local" becomes "srv01.corp.local". An empty domain name is always
                // contained, so the host name then stays bare.
                if (!hostname.Contains(domainName))
                    hostname += @"." + domainName;

                // Check If Orion is on DC 
                // Orion is installed on Domain controller
                var domain = Domain.GetCurrentDomain();
                // Compares the fully qualified name exactly with each controller's Name, so
                // differences in letter case make the check fail.
                isOrionOnDomainController =
                    domain.DomainControllers.Cast<DomainController>().Any(dc => dc.Name == hostname);

                // Check via Domain role
                var scope = new ManagementScope(@"\\.\root\cimv2");
                // Connects to the local root\cimv2 namespace before the query runs, so a WMI
                // failure lands in the catch block.
                scope.Connect();

                const string query = "Select DomainRole from Win32_ComputerSystem";
                var wqlQuery = new WqlObjectQuery(query);

                using (var searcher = new ManagementObjectSearcher(scope, wqlQuery))
                using (ManagementObjectCollection results = searcher.Get())
                {
                    // Looks at every returned property. Since the query selects only DomainRole,
                    // any object whose role is 4 or 5 sets the flag.
                    if (results.Cast<ManagementObject>().Select(o => o.Properties).Any(pdc => pdc.Cast<PropertyData>().Any(pd => (ushort)pd.Value == 4 || (ushort)pd.Value == 5)))
                    {
                        isDomainControllerByRegistryTest = true;
                    }
                }
            }
            catch (Exception)
            {
            }

            // Either signal alone is enough to report a domain controller.
            return isDomainControllerByRegistryTest || isOrionOnDomainController;
        }

        /// <summary>
        /// Signals another process waiting on a named event that the installer is ready, then
        /// pauses so that process can react before the UI appears.
        /// </summary>
        public static void HideSplashScreen()
        {
            // Opens the named manual-reset event, or creates it when no other process has yet,
            // starting unsignaled.
            var splash = new EventWaitHandle(false, EventResetMode.ManualReset, "OrionInstallerReady_60ABABEA-3013-4F46-9E08-A1BF2D16A969");
            // A manual-reset event stays signaled after Set, so a waiter that starts waiting later
            // still sees it.
            splash.Set();

            // sleep some time to let product sent event to splash screen
            Thread.Sleep(500);
        }

        /// <summary>
        /// Static map from package or container id to the source path recorded by
        /// BSCacheAcquireBegin, and read by BSCacheAcquireComplete. The first source recorded for
        /// an id is the one kept.
        /// </summary>
        private static Dictionary<string, string> PackageIdToSource = new Dictionary<string, string>();
        /// <summary>
        /// Folder for the per-run install log under common application data. BSCacheAcquireComplete
        /// creates it on demand.
        /// </summary>
        private static readonly string logsDirectory = IOPath.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"ValteMex\Logs\Orion\Install");
        /// <summary>
        /// Computed once when the type is first used, so every write in this run goes to one file.
        /// Its name is a local "yyyy-MM-dd-HH-mm-ss-" timestamp followed by a new GUID and ".log",
        /// which keeps two runs in the same second apart.
        /// </summary>
        private static readonly string logFile = IOPath.Combine(logsDirectory, string.Concat(DateTime.Now.ToString(@"yyyy-MM-dd-HH-mm-ss-", CultureInfo.InvariantCulture), Guid.NewGuid(), ".log"));
    }
}
