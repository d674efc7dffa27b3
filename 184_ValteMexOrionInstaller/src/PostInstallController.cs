using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using ValteMex.Orion.Installer.ViewModels;
using ValteMex.Orion.InstallerServices;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ValteMex.OrionImprovement.Client;
using Microsoft.Win32;

using System.Xml.Linq;

namespace ValteMex.Orion.Installer
{
    /// <summary>
    /// Responsible for executing post-installation steps.
    /// </summary>
    internal class PostInstallController
    {
        #region Constructors and Destructors

        /// <summary>
        /// Holds no other state. Every step reads its inputs from root.Model and
        /// root.FeatureSelectViewModel.
        /// </summary>
        public PostInstallController(RootViewModel root)
        {
            this.root = root;
        }

        #endregion
        #region Public Methods and Operators

        /// <summary>
        /// Used when no reboot is pending, so the configuration wizard runs at once.
        /// </summary>
        public void RunPostInstallActions()
        {
            RunPostInstallActionsInternal(true);
        }

        /// <summary>
        /// Used when a reboot is pending, so the wizard is registered to run once after it.
        /// </summary>
        public void RunPostInstallActionsWhenRebootIsRequired()
        {
            RunPostInstallActionsInternal(false);
        }

        #endregion
        private readonly RootViewModel root;

        #region Methods

        /// <summary>
        /// Windows may refuse the foreground request, and the result is ignored; the wizard then
        /// just stays behind other windows.
        /// </summary>
        [DllImport("USER32.DLL")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, WindowShowStyle nCmdShow);

        /// <summary>
        /// Order matters. Telemetry goes first so it is sent before anything that can fail later.
        /// The readme pages open before the blocking wizard. The folder and wizard settings are
        /// prepared before the wizard starts or is scheduled. The NTA FastBit step waits until the
        /// wizard has exited.
        /// </summary>
        private void RunPostInstallActionsInternal(bool runConfigWizardNow)
        {
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", " RunPostInstallActionsInternal called");

            //Pass the bootstrapper id we got associated with this run to the ValteMexRegistry class
            //for use by OipClient.
            if (!string.IsNullOrWhiteSpace(this.root.Model.BootstrapperId))
            {
                // A blank id leaves whatever value the registry already holds.
                ValteMexRegistry.OrionImprovementBootstrapperId = this.root.Model.BootstrapperId;
            }

            // We want to send telemetry as early as possible. It makes sense to send it after
            // both the feature page results and steps in wizard were successfully finished. At the
            // moment, we just need to ensure to be invoked after installation is finished or
            // reboot continuation is scheduled(installation phase is finished).
            SendTelemetry();

            // This call has no try block; a failure to open the readme is only logged inside it.
            ShowVmanInstructions();

            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", " ShowVmanInstructions called");

            ShowDpaInstructions();

            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", " ShowDpaInstructions called");

            // Fix for installers from old bootstrapper on Prev Core(before .NET change).

            // New installers need to have this folder existing before NET9 configuration wizard can be run in case the old installers are used again and Prev Core will be installed after NET9 Core.
            if (!Directory.Exists(@"C:\Inetpub\"))
            {
                this.root.Model.Engine.Log(LogLevel.standard, @"Creating folder 'C:\Inetpub\'.");
                Directory.CreateDirectory(@"C:\Inetpub\");
            }

            ChangeConfigurationWizardConfiguration();

            if (runConfigWizardNow)
            {
                OipClient.Instance.Event("Orion Bootstrapper Application", "Information", " About to call RunConfigurationWizard");
                RunConfigurationWizard();

                OipClient.Instance.Event("Orion Bootstrapper Application", "Information", " RunConfigurationWizard called");

                if (this.root.Model.InstallNta)
                {
                    RunInstallNtaFastbitConfigFiles();
                }

                OipClient.Instance.Event("Orion Bootstrapper Application", "Information", " RunInstallNtaFastbitConfigFiles called");
            }
            else
            {
                ScheduleConfigurationWizardAfterRestart();

                OipClient.Instance.Event("Orion Bootstrapper Application", "Information", " ScheduleConfigurationWizardAfterRestart called");
            }
        }

        /// <summary>
        /// Up to five attempts, sleeping 2.5 s after each failure, so at most about 12.5 s of
        /// waiting. Any exception counts as a failure, including a missing
        /// DisableWebsiteOptimization key. After the fifth failure the method returns without
        /// reporting anything.
        /// </summary>
        private void ChangeConfigurationWizardConfiguration()
        {
            int loopTryCount = 5;
            
            while (loopTryCount > 0)
            {
                bool continueLooping = true;
                try
                {
                    // ConfigWizard is still running in background
                    // => overwrite it's web.console configuration due to performance improvement

                    string installFolderPath = this.root.Model.Engine.FormatString("[InstallFolder]");
                    string configWizardPath = Path.Combine(installFolderPath, "ConfigurationWizard.exe");

                    // Opens ConfigurationWizard.exe.config beside the executable, and Save writes
                    // the change back to that file.
                    System.Configuration.Configuration configWizardConfig = ConfigurationManager.OpenExeConfiguration(configWizardPath);
                    configWizardConfig.AppSettings.Settings["DisableWebsiteOptimization"].Value = "true";
                    configWizardConfig.Save();

                    continueLooping = false;
                }
                catch
                {
                    // Keep on trying, because it might be that the ConfigWizard has not yet been deleted from the install folder.
                    Thread.Sleep(2500);
                }

                if (!continueLooping)
                {
                    break;
                }

                loopTryCount--;
            }
        }

        /// <summary>
        /// Blocks until the tool exits, then deletes it so a later run finds nothing to execute.
        /// Exceptions, including a failed delete, are only logged.
        /// </summary>
        private void RunInstallNtaFastbitConfigFiles()
        {
            try
            {
                // as a workaround following fastbit config steps arives into conflict with ConfigWizard
                // => this is executed after ConfigWizard is running

                string pathToInstallNTAFastbitConfigFilesExe = this.root.Model.Engine.FormatString("[InstallFolder]");
                pathToInstallNTAFastbitConfigFilesExe = Path.Combine(pathToInstallNTAFastbitConfigFilesExe, "InstallNTAFastbitConfigFiles.exe");

                if (File.Exists(pathToInstallNTAFastbitConfigFilesExe))
                {
                    this.root.Model.Engine.Log(LogLevel.verbose, string.Format("Executing InstallNTAFastbitConfigFiles: {0}", pathToInstallNTAFastbitConfigFilesExe));
                    var ntaInstallProcess = Process.Start(pathToInstallNTAFastbitConfigFilesExe);
                    ntaInstallProcess.WaitForExit();

                    //Clean up - SHOULD be removed if the file does not exist, but just in case
                    File.Delete(pathToInstallNTAFastbitConfigFilesExe);
                }
                else
                {
                    this.root.Model.Engine.Log(LogLevel.verbose, "InstallNTAFastbitConfigFiles was not found: " + pathToInstallNTAFastbitConfigFilesExe);
                }
            }
            catch (Exception ex)
            {
                this.root.Model.Engine.Log(LogLevel.verbose, "InstallNTAFastbitConfigFiles phase caused exception: " + ex.Message + ex.StackTrace);
            }

        }


        /// <summary>
        /// Never throws. Any failure, including an unset Install delegate on a feature, is logged
        /// and the post-install steps go on.
        /// </summary>
        private void SendTelemetry()
        {
            try
            {
                System.Collections.Generic.List<string> preselectedProducts = new System.Collections.Generic.List<string>();
                System.Collections.Generic.List<string> preselectedBundles = new System.Collections.Generic.List<string>();
                BootstrapperConfigResponse personalized = this.root.FeatureSelectViewModel.PersonalizedConfig;

                // Without a personalized config both preselected lists are sent empty, not null.
                if (personalized != null && personalized.PackageDetails != null)
                {
                    preselectedProducts = personalized.PackageDetails.PreselectedProducts;
                    preselectedBundles = personalized.PackageDetails.PreselectedBundles;
                }

                // Already installed products and bundles are excluded, but bundlesList keeps
                // installed bundles. shortNamesList and versionsList come from the same list, so
                // their entries line up by position.
                var productsToInstall =
                    this.root.FeatureSelectViewModel.Features.Where(f => f.Install && !f.Installed && !f.Bundle).ToList();

                var shortNamesList = productsToInstall.Select(p => p.ShortName);
                var versionsList = productsToInstall.Select(p => p.Version);
                var bundlesList =
                    this.root.FeatureSelectViewModel.Features.Where(f => f.Install && f.Bundle)
                        .Select(f => f.ShortName);

                var bootstrapperClient = new BootstrapperWebApiClient(this.root.Model.BootstrapperApiBaseUrl);
                // Credentials are attached when either field is set, so a password with an empty
                // user name still produces a credential.
                if (!string.IsNullOrEmpty(this.root.Model.ProxyServerUserName)
                    || !string.IsNullOrEmpty(this.root.Model.ProxyServerPassword))
                {
                    bootstrapperClient.ProxyCredentials = new NetworkCredential(this.root.Model.ProxyServerUserName,
                        this.root.Model.ProxyServerPassword);
                }

                this.root.Model.Engine.Log(
                    LogLevel.verbose, 
                    "Products selected for telemetry = " + string.Join(",", shortNamesList));

                bootstrapperClient.UpdateInstallationStatus(this.root.Model.BootstrapperId,
                this.root.Model.EmailAddress,
                preselectedProducts, 
                preselectedBundles,
                shortNamesList,
                versionsList,
                bundlesList);
            }
            catch (Exception ex)
            {
                this.root.Model.Engine.Log(LogLevel.error, "Telemetry could not be uploaded: " + ex);
            }
        }

        private string FastBitDataFolder
        {
            get
            {
                // Recomputed on every read. On a default system this is
                // C:\ProgramData\ValteMex\NTA\FlowStorage\Data.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"ValteMex\NTA\FlowStorage\Data");
            }
        }

        private string CreateConfigWizardSettingFileForPostNtaInstall()
        {
            // GetTempFileName creates an empty file with a unique name, which WriteAllLines then
            // overwrites. The file is not deleted here because the wizard reads it later, possibly
            // after a reboot.
            string filename = Path.GetTempFileName();
            // XText escapes the folder path, so a character such as & in it still yields valid
            // XML.
            var fileContents = new[]
                {
                    @"<?xml version='1.0' encoding='utf-8'?>",
                    "<SilentConfig>",
                    "<Host>",
                    "<Info>",
                    "<ReconfigureDatabase>true</ReconfigureDatabase>",
                    "<ReconfigureWebsite>true</ReconfigureWebsite>",
                    "<ReconfigureServices>true</ReconfigureServices>",
                    "<ReconfigurePermissions>true</ReconfigurePermissions>",
                    "<NetFlowConfiguration>",
                    "<fastBitConfiguration>",
                    "<storageBaseDirectory>" + new XText(FastBitDataFolder) + "</storageBaseDirectory>",
                    "</fastBitConfiguration>",
                    "</NetFlowConfiguration>",
                    "</Info>",
                    "</Host>",
                    "<Plugins>",
                    "<Plugin Assembly='ValteMex.ConfigurationWizard.Plugin.NetFlow' FactoryType='ValteMex.ConfigurationWizard.Plugin.NetFlow.SilentMode.NetFlowSilentConfigureFactory' />",
                    "</Plugins>",
                    "</SilentConfig>"
                };
            File.WriteAllLines(filename, fileContents);

            this.root.Model.Engine.Log(LogLevel.verbose, "Post-NTA install Config Wizard settings file created: " + filename);
            return filename;
        }

        private String ConfigWizardPath()
        {
            string installFolderPath = this.root.Model.Engine.FormatString("[InstallFolder]");
            return Path.Combine(installFolderPath, "ConfigurationWizard.exe");
        }

        /// <summary>
        /// Building the arguments has side effects for NTA: every call creates the FastBit folder
        /// and a new settings file. A settings file supplied by the caller always wins over the
        /// generated one.
        /// </summary>
        private String ConfigWizardArgs()
        {
            string args = String.Empty;
            if (this.root.Model.InstallNta)
            {
                // FastBitDataFolder might not exist yet, create it now
                // so the configurationWizard won't try to create it for us
                if (!Directory.Exists(FastBitDataFolder))
                {
                    this.root.Model.Engine.Log(LogLevel.verbose, "Creating FastBitDataFolder - " + FastBitDataFolder);
                    Directory.CreateDirectory(FastBitDataFolder);
                }
                //We need to extra special handling for NTA as it requires access to the
                //FastBitConfiguration wich is not part of the normal Config Wizard workflow.
                //So we will create a special silent config settings file for this task.
                string configWizardSettingFile = this.CreateConfigWizardSettingFileForPostNtaInstall();

                // Express and Advanced produce the same arguments; only the log line differs.
                if (this.root.Model.InstallSqlExpress)
                {
                    this.root.Model.Engine.Log(LogLevel.verbose, "Using NTA Express config wizard variables.");
                    if (this.root.Model.IsSilentInstall)
                    {
                        //Now set the args to call it either as silent with settings file
                        //or silet with the post NTA custom setting file.
                        args = "-silent -cfg:\"" + (!string.IsNullOrWhiteSpace(this.root.Model.ConfigurationWizardSettingsFileName) ? this.root.Model.ConfigurationWizardSettingsFileName : configWizardSettingFile) + "\"";
                    }
                }
                else
                {
                    this.root.Model.Engine.Log(LogLevel.verbose, "Using NTA Advanced config wizard variables.");
                    if (this.root.Model.IsSilentInstall)
                    {
                        //Now set the args to call it either as silent with settings file
                        //or silet with the post NTA custom setting file.
                        args = "-silent -cfg:\"" + (!string.IsNullOrWhiteSpace(this.root.Model.ConfigurationWizardSettingsFileName) ? this.root.Model.ConfigurationWizardSettingsFileName : configWizardSettingFile) + "\"";
                    }
                }
            }
            else if (this.root.Model.IsSilentInstall)
            {
                //We are doing a silent NON-NTA config wizard run.
                args = "-silent";
                //The newer booststrappers actually pass a tmpcfg file in the commandline, but the 
                //older bootstrappers and any launched by NPM setup do not pass a filespec to the tmpcfg
                //file, so we shold create our own plain vanilla version for the
                //config wizard to reference.
                if (this.root.Model.InstallSqlExpress || string.IsNullOrWhiteSpace(this.root.Model.ConfigurationWizardSettingsFileName))
                {
                    this.root.Model.Engine.Log(LogLevel.verbose, "Using silent config wizard variables.");
                    string configWizardSettingFile = this.root.Model.CreateEmptyConfigWizardSettingFile();

                    args = args + " -cfg:\"" + configWizardSettingFile + "\"";
                }
                else
                {
                    this.root.Model.Engine.Log(LogLevel.verbose, "Using silent with settings file config wizard variables.");
                    args = args + " -cfg:\"" + this.root.Model.ConfigurationWizardSettingsFileName + "\"";
                }
            }

            // The session id is always appended. With no other arguments the result starts with a
            // space, e.g. " -sessionID=abc". A silent non-NTA run with settings file C:\s.cfg
            // gives -silent -cfg:"C:\s.cfg" -sessionID=abc.
            args = args + " -sessionID=" + OipClient.Instance.SessionID;
            return args;
        }

        private void RunConfigurationWizard()
        {
            // Nothing runs unless Core is being installed, even when NTA is selected.
            if (!this.root.Model.InstallCore)
            {
                return;
            }
            //Determine the installFolder. One of the NTA Requirements is that even though NTA
            //is a add-in product to Prev Core, it must run the configuration wizard out of the
            //Prev Core install folder.E.g. C:\ProgramFileds(x86)\ValteMex\Orion

            //Determine the path of the config wizard from the install folder for this release
            string configWizardPath = ConfigWizardPath();
            if (File.Exists(configWizardPath))
            {
                try
                {
                    //Build the arguments for the command line.
                    //The newer booststrappers might actually pass a 
                    //tmpcfg file in the commandline for us, but the 
                    //older bootstrappers and any launched by NPM setup do not pass a filespec to the
                    //tmpcfg file, so we shold create our own plain vanilla version.
                    //If we are doing a silent run with an already inplace settings file
                    //then pass that file in the configwizard.
                    string args = ConfigWizardArgs();

                    //Launch the config file now and wait for its return.
                    this.root.Model.Engine.Log(
                        LogLevel.verbose,
                        string.Format("Executing configuration wizard: {0} {1}", configWizardPath, args));

                    Process configWizard = Process.Start(configWizardPath, args);
                    if (configWizard != null)
                    {
                        // Waits at most 15 s for the wizard to become idle, so that its main
                        // window handle is likely set before it is brought forward. A timeout does
                        // not stop the steps.
                        configWizard.WaitForInputIdle(15000);
                        SetForegroundWindow(configWizard.MainWindowHandle);

                        // The installer window stays minimized for the whole wizard run and is
                        // restored only after the wizard exits.
                        ShowWindow(this.root.ViewWindowHandle, WindowShowStyle.Minimize);

                        configWizard.WaitForExit();

                        ShowWindow(this.root.ViewWindowHandle, WindowShowStyle.ShowNormal);
                    }
                }
                catch (Exception exc)
                {
                    // A failure is reported as an event, and the log upload and flush below still
                    // run.
                    OipClient.Instance.Event("Orion Bootstrapper Application", "RunConfigurationWizard", exc.ToString(),
                        false);
                }

                // This runs outside the try block, so an exception here reaches the caller.
                UploadConfigurationWizardLogToTelemetry();

                // Flush any pending events
                OipClient.Instance.FinishEventsTransmission();
            }
            else
            {
                this.root.Model.Engine.Log(LogLevel.error, "Configuration wizard was not found: " + configWizardPath);
                OipClient.Instance.Event("Orion Bootstrapper Application", "Error", "RunConfigurationWizard: Configuration wizard was not found: " + configWizardPath, false);
            }

        }

        /// <summary>
        /// The whole log is sent as a single event.
        /// </summary>
        private void UploadConfigurationWizardLogToTelemetry()
        {
            string configWizardLogPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"ValteMex\Logs\Orion\ConfigurationWizard.log");
            if (!File.Exists(configWizardLogPath))
            {
                OipClient.Instance.Event("Orion Bootstrapper Application", "ConfigurationWizardLog", "File not found", false);
                return;
            }

            // Configuration wizard has still lock to the log file, so open the file in Shared mode
            using (FileStream fs = File.Open(configWizardLogPath, FileMode.Open, FileAccess.Read,
                FileShare.ReadWrite))
            using (StreamReader sr = new StreamReader(fs))
            {
                OipClient.Instance.Event("Orion Bootstrapper Application", "ConfigurationWizardLog", sr.ReadToEnd());
            }
        }

        /// <summary>
        /// The same Core-only rule applies as for the immediate run.
        /// </summary>
        private void ScheduleConfigurationWizardAfterRestart()
        {
            if (!this.root.Model.InstallCore)
            {
                return;
            }
            this.root.Model.Engine.Log(LogLevel.standard, "Scheduling configuration wizard run after reboot");

            //Determine the path of the config wizard from the install folder for this release
            string configWizardPath = ConfigWizardPath();
            if (File.Exists(configWizardPath))
            {
                /*
                    Build the arguments for the command line.
                    The newer booststrappers might actually pass a 
                    tmpcfg file in the commandline for us, but the 
                    older bootstrappers and any launched by NPM setup do not pass a filespec to the
                    tmpcfg file, so we shold create our own plain vanilla version.
                    If we are doing a silent run with an already inplace settings file
                    then pass that file in the configwizard.
                */
                // The command below quotes all arguments as one, so the quotes around the -cfg path
                // would end that quoting early; they are left out here.
                string args = ConfigWizardArgs().Replace("\"", string.Empty);

                // We need "cmd /c" for UAC.
                // We need "cmd /c start" to allow webconsole to be opened by opening a command prompt window. Note that the title is required and first parameter,
                // see "START [""title""] [/D path] [/I] [/MIN] [/MAX] [...".
                string cmd = string.Format("cmd /c \"start \"ConfigurationWizard\" \"{0}\" \"{1}\"\"", configWizardPath, args);

                // if we pass ConfigWizardPath directly as value, because it is very likely to contain ampersand, which is interpretted in RunOnce section
                // hence as workaround we are storing it into cmd variable before passing it the registry, this is critical when software is installed on a path with '&' symbol like D:\Root&Subst\ValteMex
                this.root.Model.Engine.Log(LogLevel.standard, "Setting RunOnce value ValteMexConfigurationWizard: " + cmd);
                try
                {
                    // Under HKLM RunOnce the command runs once at the next logon, after which
                    // Windows removes the value. Writing there needs administrative rights.
                    // Reusing the value name replaces any earlier schedule. A failure is only
                    // logged, and the wizard then does not run after the reboot.
                    Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce", "ValteMexConfigurationWizard", cmd);
                }
                catch (Exception ex)
                {
                    this.root.Model.Engine.Log(LogLevel.error, "Failed to schedule Config Wizard run after restart. " + ex);
                }
            }
            else
            {
                this.root.Model.Engine.Log(LogLevel.error, "Configuration wizard was not found: " + configWizardPath);
            }
        }

        /// <summary>
        /// Launches the Web Console after the Config Wizard completes.
        /// </summary>
        private void LaunchWebConsole()
        {
            //Determine the installFolder. One of the NTA Requirements is that even though NTA
            //is a add-in product to Prev Core, it must run the configuration wizard out of the
            //Prev Core install folder.E.g. C:\ProgramFileds(x86)\ValteMex\Orion

            //Determine the location of the web launcher from the install folder for this release
            string installFolderPath = this.root.Model.Engine.FormatString("[InstallFolder]");
            string webconsolelPath = Path.Combine(installFolderPath, "ValteMex.WebLauncher.exe");

            //Launch the web console
            this.root.Model.Engine.Log(LogLevel.verbose, string.Format("Executing web launcher to bring up the web console: {0}", webconsolelPath));
            // Does not wait for the launcher to exit.
            Process.Start(webconsolelPath, String.Empty);
            // Log the execution and path.
            OipClient.Instance.Event("Orion Bootstrapper Application", "Information", "LaunchWebConsole called on path: " + webconsolelPath);
        }

        private void ShowVmanInstructions()
        {
            if (!this.root.Model.InstallVman)
            {
                return;
            }

            string instructions = Path.Combine(this.root.Model.VmanInstallDirectory, "README.html");
            try
            {
                this.root.Model.Engine.Log(LogLevel.standard, string.Format("Displaying VMAN installation instructions from '{0}'.", instructions));
                // Opens the page with its associated program and does not wait for it.
                Process.Start(instructions);
            }
            catch (Exception ex)
            {
                // don't want to fail main install process if 'readme' file is not found.
                this.root.Model.Engine.Log(LogLevel.error, string.Format("Displaying VMAN installation instructions failed, Ex: '{0}'.", ex));
            }
        }

        private void ShowDpaInstructions()
        {
            if (!this.root.Model.InstallDpa)
            {
                return;
            }

            string instructions = Path.Combine(this.root.Model.DPADownloadDirectory, "README.html");
            try
            {
                this.root.Model.Engine.Log(LogLevel.standard, string.Format("Displaying DPA installation instructions from '{0}'.", instructions));
                Process.Start(instructions);
            }
            catch (Exception ex)
            {
                // don't want to fail main install process if 'readme' file is not found.               
                this.root.Model.Engine.Log(LogLevel.error, string.Format("Displaying DPA installation instructions failed, Ex: '{0}'.", ex));
            }
        }

        /// <summary>
        /// Runs only when Toolset is selected. Without Express the arguments are "/s " with a
        /// trailing space.
        /// </summary>
        private void RunToolsetPostInstallActions()
        {
        if (!this.root.Model.InstallToolset)
        {
                return;
        }

        string installFolderPath = this.root.Model.Engine.FormatString("[InstallFolder]");
        string extraArguments = this.root.Model.InstallSqlExpress ? "/Express" : string.Empty;
         string toolsLicensor = Path.Combine(installFolderPath, @"Toolset\ValteMex.Toolset.Licensor.exe");

        // The arguments are never empty here, so RunCommandLine always takes its second branch.
        RunCommandLine(toolsLicensor, string.Format("/s {0}", extraArguments));
     }


        /// <summary>
        /// Blocks until the command exits and ignores its exit code. A missing file is logged, not
        /// thrown; only a null name throws.
        /// </summary>
        private void RunCommandLine(string fileName, string arguments)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }

            if (File.Exists(fileName))
            {
                if (string.IsNullOrEmpty(arguments))
                {
                    this.root.Model.Engine.Log(LogLevel.standard, string.Format("Executing post-install command: {0}", fileName));
                    Process.Start(fileName).WaitForExit();
                }
                else
                {
                    this.root.Model.Engine.Log(LogLevel.standard, string.Format("Executing post-install command: {0} {1}", fileName, arguments));
                    Process.Start(fileName, arguments).WaitForExit();
                }
            }
            else
            {
                this.root.Model.Engine.Log(LogLevel.error, string.Format("File not found for post-install command: {0}", fileName));
            }
        }

        #endregion

        #region Enumerations

        /// <summary>
        /// Values match the Win32 SW_* constants passed to ShowWindow. ShowMaximized and Maximize
        /// share 3.
        /// </summary>
        private enum WindowShowStyle : uint
        {
            /// <summary>Hides the window and activates another window.</summary>
            Hide = 0,

            /// <summary>Activates and displays a window. If the window is minimized or 
            /// maximized, the system restores it to its original size and position.
            /// An application should specify this flag when displaying the window 
            /// for the first time.</summary>
            ShowNormal = 1,

            /// <summary>Activates the window and displays it as a minimized window.</summary>
            ShowMinimized = 2,

            /// <summary>Activates the window and displays it as a maximized window.</summary>
            ShowMaximized = 3,

            /// <summary>Maximizes the specified window.</summary>
            Maximize = 3,

            /// <summary>Displays a window in its most recent size and position. This value 
            /// is similar to the SW_SHOWNORMAL, except that the window is not 
            /// activated.</summary>
            ShowNormalNoActivate = 4,

            /// <summary>Activates the window and displays it in its current size and position.</summary>
            Show = 5,

            /// <summary>Minimizes the specified window and activates the next top-level 
            /// window in the Z order.</summary>
            Minimize = 6,

            /// <summary>Displays the window as a minimized window. This value is similar to
            /// the SW_SHOWMINIMIZED, except the window is not activated.</summary>
            ShowMinNoActivate = 7,

            /// <summary>Displays the window in its current size and position. This value is 
            /// similar to the SW_SHOW, except that the window is not activated.</summary>
            ShowNoActivate = 8,

            /// <summary>Activates and displays the window. If the window is minimized or 
            /// maximized, the system restores it to its original size and position. 
            /// An application should specify this flag when restoring a minimized window.</summary>
            Restore = 9,

            /// <summary>Sets the show state based on the SW_* value specified in the 
            /// STARTUPINFO structure passed to the CreateProcess function by the 
            /// program that started the application.</summary>
            ShowDefault = 10,

            /// <summary>Windows 2000/XP: Minimizes a window, even if the thread 
            /// that owns the window is hung. This flag should only be used when 
            /// minimizing windows from a different thread.</summary>
            ForceMinimized = 11
        }

        #endregion
    }
}
