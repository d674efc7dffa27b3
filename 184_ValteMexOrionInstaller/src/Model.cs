/*
 * Holds the installer state shared between the pages and the Burn engine that comes with the
 * BootstrapperApplication passed to the constructor. Most settings are not kept in fields. They
 * are read and written straight through Engine.StringVariables under the names in the constants
 * below, so the UI and anything reading those engine variables see one value. Boolean flags are
 * stored as "yes" or an empty string. The license check and the file version are looked up on
 * first read and then cached, while the proxy credentials live only in memory. Plan turns the
 * chosen features into derived engine variables before handing the action to Engine.Plan, and
 * RecalculateInstallCore derives InstallCore and InstallHA from the other flags and the registry.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;
using ValteMex.Orion.Installer.Pages;
using ValteMex.Orion.InstallerServices;
using ValteMex.Orion.Updater.Models;
using ValteMex.Orion.Updater;

namespace ValteMex.Orion.Installer
{
    public class Model
    {
        #region Burn package variables

        /// <summary>
        /// These strings are the keys into Engine.StringVariables, and each property below looks
        /// its value up by one of them, so changing a string makes its property read and write a
        /// different engine variable.
        /// </summary>
        private const string BurnBundleEmailAddressVariable = "EmailAddress";
        private const string BurnBundleInstallDirectoryVariable = "InstallFolder";
        private const string BurnBundleLayoutDirectoryVariable = "WixBundleLayoutDirectory"; 

        private const string BurnBundleInstallCoreVariable = "InstallCore";
        private const string BurnBundleInstallNtaVariable = "InstallNTA";
        private const string BurnBundleInstallIpamVariable = "InstallIPAM";
        private const string BurnBundleInstallNcmVariable = "InstallNCM";
        private const string BurnBundleInstallDpaVariable = "InstallDPA";
        /// <summary>
        /// These three are internal rather than private, so other types in the assembly can name
        /// these variables directly.
        /// </summary>
        internal const string BurnBundleInstallNpmVariable = "InstallNPM";
        internal const string BurnBundleInstallNetPathVariable = "InstallNetPath";
        internal const string BurnBundleInstallSamVariable = "InstallSAM";
        private const string BurnBundleInstallSrmVariable = "InstallSRM";
        private const string BurnBundleInstallSqlExpressVariable = "InstallSqlExpress"; 
        private const string BurnBundleInstallHAVariable = "InstallHA";
        private const string BurnBundleInstallToolsetVariable = "InstallToolset";
        private const string BurnBundleInstallUdtVariable = "InstallUDT";
        private const string BurnBundleInstallVmanVariable = "InstallVMAN";
        private const string BurnBundleInstallVnqmVariable = "InstallVNQM";
        private const string BurnBundleInstallWinPcapVariable = "InstallWinPcap";
        private const string BurnBundleInstallWpmVariable = "InstallWPM";

        /// <summary>
        /// These directory variables are read through Engine.FormatString, the same way as
        /// InstallFolder.
        /// </summary>
        private const string BurnBundleDPADownloadDirectory = "DPADownloadFolder";
        private const string BurnBundleVmanInstallDirectory = "VMANInstallFolder";      
        
        private const string SqlCollationVariable = "SQLCollation";
        private const string SqlServerSAPasswordVariable = "SQLServerSAPassword";
        
        private const string BurnBundleNpmInstalledVariable = "NPMInstalled";
        private const string BurnBundleNcmInstalledVariable = "NCMInstalled";
        private const string BurnBundleNtaInstalledVariable = "NTAInstalled";

        /// <summary>
        /// No property writes these two: Plan fills them with the arguments for the config wizard
        /// run before NTA and for the NCM licensor.
        /// </summary>
        private const string BurnBundleBeforeNtaInstallCwArgs = "BeforeNtaInstallCwArgs";
        private const string BurnBundleNcmLicensorArgs = "NcmLicensorArgs";

        /// <summary>
        /// Plan sets this to "yes" for a silent install, and nothing here clears it.
        /// </summary>
        private const string BurnBundleIsSilentInstall = "IsSilentInstall";

        #endregion

        #region Constants

        private const string regKeyPath = @"HKEY_LOCAL_MACHINE\Software\ValteMex\Orion\DPI";

        #endregion        

        /// <summary>
        /// This field is built as the object is created, before the constructor body runs;
        /// ConfigurationManager.AppSettings yields null if the DPAContentVersion key is missing,
        /// and that null goes to DPAContent unchanged.
        /// </summary>
        private DPAContent dpaContent = new DPAContent(ConfigurationManager.AppSettings[ "DPAContentVersion" ]);

        /// <summary>
        /// The constructor sets up only in-memory state; engine-backed properties go to
        /// Bootstrapper.Engine on every access, so nothing is copied from the engine here.
        /// </summary>
        public Model(BootstrapperApplication bootstrapper)
        {
            // -1 stands until something assigns a real result.
            Result = -1;
            Bootstrapper = bootstrapper;
            BootstrapperApiBaseUrl = "https://api.vendor.example/v1/downloads/bootstrapper/";
            // The lists start empty rather than null so callers can add to them without checks;
            // their setters are private, so these instances are never replaced.
            Telemetry = new List<KeyValuePair<string, string>>();
            CommandLineFeatureNames = new List<string>();
            DetectedPackages = new List<DetectedPackage>();
            DetectedRelatedMsiPackages = new List<DetectedRelatedMsiPackage>();
            Restart = ApplyRestart.None;
            // This is a snapshot of the registry locale taken at construction, and it is not
            // refreshed later.
            LocalePrimaryInitial = ValteMexRegistry.LocalePrimary;
            AllowOrionImprovementProgram = false;
            Update = true;            
            ProxyContext = new Context();
        }

        public bool AllowOrionImprovementProgram { get; set; }
        public BootstrapperApplication Bootstrapper { get; private set; }
        /// <summary>
        /// Command and Engine forward to the bootstrapper on each access instead of holding their
        /// own copies.
        /// </summary>
        public Command Command
        {
            get { return Bootstrapper.Command; }
        }
        public IList<DetectedPackage> DetectedPackages { get; private set; }
        public IList<DetectedRelatedMsiPackage> DetectedRelatedMsiPackages { get; private set; }
        public Engine Engine
        {
            get { return Bootstrapper.Engine; }
        }

        public string ErrorConditionSummary { get; set; }
        public string ErrorKBLink { get; set; }
        public string ErrorKBTitle { get; set; }
        public List<KeyValuePair<string, string>> Telemetry { get; private set; }

        public ApplyRestart Restart { get; set; }
        public int Result { get; set; }

        /// <summary>
        /// Three-state cache: null means the detector has not yet answered.
        /// </summary>
        bool? _hasLicensedValteMexProduct = null;
        public bool HasLicensedValteMexProduct
        {
            get
            {
                if (_hasLicensedValteMexProduct == null)
                {
                    try
                    {
                        _hasLicensedValteMexProduct = LicenseDetector.HasLicensedValteMexProduct;
                    }
                    catch (Exception ex)
                    {
                        // A failure is logged and reported as false but not cached, so the next
                        // read asks the detector again.
                        Engine.Log(LogLevel.Error, string.Format("Can't get info about licences (returning FALSE as default value for 'HasLicensedValteMexProduct'). Exception: {0}", ex.Message));
                        return false;
                    }
                }
                return _hasLicensedValteMexProduct.Value;
            }
        }

        public string LocalePrimaryInitial { get; private set; }
        Version version;

        public Version Version
        {
            get
            {
                if (null == version)
                {
                    // get current assembly version
                    Assembly assembly = Assembly.GetExecutingAssembly();

                    //get current file version
                    FileVersionInfo file = FileVersionInfo.GetVersionInfo(assembly.Location);
                    version = new Version(file.FileVersion);
                }

                return version;
            }
        }

        /// <summary>
        /// A missing variable reads as null, and a present one comes back raw, without the bracket
        /// expansion that InstallDirectory applies.
        /// </summary>
        public string EmailAddress
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleEmailAddressVariable))
                {
                    return null;
                }
                else
                {
                    return Engine.StringVariables[BurnBundleEmailAddressVariable];
                }
            }
            set
            {
                Engine.StringVariables[BurnBundleEmailAddressVariable] = value;
            }
        }         

        public string InstallDirectory
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleInstallDirectoryVariable))
                {
                    return null;
                }
                else
                {
                    // FormatString expands variable references inside the value, so
                    // "[ProgramFilesFolder]ValteMex" comes back as a real path rather than the
                    // bracketed text.
                    return Engine.FormatString("[" + BurnBundleInstallDirectoryVariable + "]");
                }
            }
            // The raw text is stored and expansion happens only on read, so a value read back can
            // differ from the one written.
            set
            {
                Engine.StringVariables[BurnBundleInstallDirectoryVariable] = value;
            }
        }
        /// <summary>
        /// Unlike the other directory properties, the layout directory is returned unexpanded.
        /// </summary>
        public string LayoutDirectory
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleLayoutDirectoryVariable))
                {
                    return null;
                }
                else
                {
                    return Engine.StringVariables[BurnBundleLayoutDirectoryVariable];
                }
            }
            set
            {
                Engine.StringVariables[BurnBundleLayoutDirectoryVariable] = value;
            }
        }

        public string VmanInstallDirectory
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleVmanInstallDirectory))
                {
                    return null;
                }
                else
                {
                    return Engine.FormatString("[" + BurnBundleVmanInstallDirectory + "]");
                }
            }
            set
            {
                Engine.StringVariables[BurnBundleVmanInstallDirectory] = value;
            }
        }

        public string DPADownloadDirectory
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleDPADownloadDirectory))
                {
                    return null;
                }
                else
                {
                    return Engine.FormatString("[" + BurnBundleDPADownloadDirectory + "]");
                }
            }
            set
            {
                Engine.StringVariables[BurnBundleDPADownloadDirectory] = value;
            }
        }

        /// <summary>
        /// Plain in-memory flag that is not mirrored into any engine variable.
        /// </summary>
        public bool ProductBundle { get; set; }

        /// <summary>
        /// Every Install and Installed flag uses this encoding: only the exact string "yes" reads
        /// as true, so "Yes", "1" or a missing variable all read false, and false is written as an
        /// empty string.
        /// </summary>
        public bool InstallCore
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleInstallCoreVariable))
                {
                    return false;
                }

                return Engine.StringVariables[BurnBundleInstallCoreVariable] == "yes";
            }
            set { Engine.StringVariables[BurnBundleInstallCoreVariable] = value ? "yes" : String.Empty; }
        }

        public bool InstallNta
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleInstallNtaVariable))
                {
                    return false;
                }

                return Engine.StringVariables[BurnBundleInstallNtaVariable] == "yes";
            }
            set { Engine.StringVariables[BurnBundleInstallNtaVariable] = value ? "yes" : String.Empty; }
        }

        public bool InstallIpam
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleInstallIpamVariable))
                {
                    return false;
                }

                return Engine.StringVariables[BurnBundleInstallIpamVariable] == "yes";
            }
            set { Engine.StringVariables[BurnBundleInstallIpamVariable] = value ? "yes" : String.Empty; }
        }

        public bool InstallNcm
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleInstallNcmVariable))
                {
                    return false;
                }

                return Engine.StringVariables[BurnBundleInstallNcmVariable] == "yes";
            }
            set { Engine.StringVariables[BurnBundleInstallNcmVariable] = value ? "yes" : String.Empty; }
        }

        public bool InstallNpm
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleInstallNpmVariable))
                {
                    return false;
                }

                return Engine.StringVariables[BurnBundleInstallNpmVariable] == "yes";
            }
            set { Engine.StringVariables[BurnBundleInstallNpmVariable] = value ? "yes" : String.Empty; }
        }

        public bool InstallDpa
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleInstallDpaVariable))
                {
                    return false;
                }

                return Engine.StringVariables[BurnBundleInstallDpaVariable] == "yes";
            }
            set { Engine.StringVariables[BurnBundleInstallDpaVariable] = value ? "yes" : String.Empty; }
        }                 

        public bool InstallSam
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleInstallSamVariable))
                {
                    return false;
                }

                return Engine.StringVariables[BurnBundleInstallSamVariable] == "yes";
            }
            set { Engine.StringVariables[BurnBundleInstallSamVariable] = value ? "yes" : String.Empty; }
        }

        public bool InstallSrm
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleInstallSrmVariable))
                {
                    return false;
                }

                return Engine.StringVariables[BurnBundleInstallSrmVariable] == "yes";
            }
            set { Engine.StringVariables[BurnBundleInstallSrmVariable] = value ? "yes" : String.Empty; }
        }

        public bool InstallSqlExpress
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleInstallSqlExpressVariable))
                {
                    return false;
                }

                return Engine.StringVariables[BurnBundleInstallSqlExpressVariable] == "yes";
            }

            // The setter also sets EvalInstallationType to "Simple" or "Advanced", so the two
            // variables stay in step only when changed through this property; the getter reads
            // just the flag.
            set
            {
                Engine.StringVariables[BurnBundleInstallSqlExpressVariable] = value ? "yes" : String.Empty;
                Engine.StringVariables["EvalInstallationType"] = value ? "Simple" : "Advanced"; 
            }
        }

        /// <summary>
        /// RecalculateInstallCore overwrites this from the registry, so a value set here holds only
        /// until that method runs.
        /// </summary>
        public bool InstallHA
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleInstallHAVariable))
                {
                    return false;
                }

                return Engine.StringVariables[BurnBundleInstallHAVariable] == "yes";
            }
            set { Engine.StringVariables[BurnBundleInstallHAVariable] = value ? "yes" : String.Empty; }
        }

        public bool InstallToolset
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleInstallToolsetVariable))
                {
                    return false;
                }

                return Engine.StringVariables[BurnBundleInstallToolsetVariable] == "yes";
            }
            set { Engine.StringVariables[BurnBundleInstallToolsetVariable] = value ? "yes" : String.Empty; }
        }

        public bool InstallUdt
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleInstallUdtVariable))
                {
                    return false;
                }

                return Engine.StringVariables[BurnBundleInstallUdtVariable] == "yes";
            }
            set { Engine.StringVariables[BurnBundleInstallUdtVariable] = value ? "yes" : String.Empty; }
        }
        
        public bool InstallVman
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleInstallVmanVariable))
                {
                    return false;
                }

                return Engine.StringVariables[BurnBundleInstallVmanVariable] == "yes";
            }
            set { Engine.StringVariables[BurnBundleInstallVmanVariable] = value ? "yes" : String.Empty; }
        }
        
        public bool InstallVnqm
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleInstallVnqmVariable))
                {
                    return false;
                }

                return Engine.StringVariables[BurnBundleInstallVnqmVariable] == "yes";
            }
            set { Engine.StringVariables[BurnBundleInstallVnqmVariable] = value ? "yes" : String.Empty; }
        }

        public bool InstallWinPcap
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleInstallWinPcapVariable))
                {
                    return false;
                }

                return Engine.StringVariables[BurnBundleInstallWinPcapVariable] == "yes";
            }
            set { Engine.StringVariables[BurnBundleInstallWinPcapVariable] = value ? "yes" : String.Empty; }
        }

        public bool InstallWpm
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleInstallWpmVariable))
                {
                    return false;
                }

                return Engine.StringVariables[BurnBundleInstallWpmVariable] == "yes";
            }
            set { Engine.StringVariables[BurnBundleInstallWpmVariable] = value ? "yes" : String.Empty; }
        }        

        /// <summary>
        /// Same encoding as InstallCore: true only for the exact value "yes".
        /// </summary>
        public bool NpmInstalled
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleNpmInstalledVariable))
                {
                    return false;
                }

                return Engine.StringVariables[BurnBundleNpmInstalledVariable] == "yes";
            }
            set { Engine.StringVariables[BurnBundleNpmInstalledVariable] = value ? "yes" : String.Empty; }
        }

        /// <summary>
        /// The URL is built afresh on every read from a fixed base and file name, with no engine
        /// variable or configuration involved.
        /// </summary>
        public string OfflineBootstrapperUrl
        {
            get 
            {
                string offlineBootstrapperFileName = "ValteMex.Orion.OfflineInstaller.exe";
                string offlineUrl = "https://downloads.vendor.example/OrionInstaller/Bootstrapper/" + offlineBootstrapperFileName;
                return offlineUrl;
            }
        }

        /// <summary>
        /// Read from app settings on every access, and null when the key is missing.
        /// </summary>
        public string OfflineVmanUrl
        {
            get
            {
                return ConfigurationManager.AppSettings["VMANDownloadLink"];
            }
        }

        public string OfflineDPAUrl
        {
            get 
            {
                return ConfigurationManager.AppSettings["DPADownloadLink"];
            }
        }

        /// <summary>
        /// Assigning replaces the object created at construction for every later reader.
        /// </summary>
        public DPAContent DpaContent
        {
            get { return dpaContent; }
            set { dpaContent = value; }
        }

        public bool NcmInstalled
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleNcmInstalledVariable))
                {
                    return false;
                }

                return Engine.StringVariables[BurnBundleNcmInstalledVariable] == "yes";
            }
            set { Engine.StringVariables[BurnBundleNcmInstalledVariable] = value ? "yes" : String.Empty; }
        }              
              
        /// <summary>
        /// The proxy credentials stay in memory only, and unlike the SQL values below they are
        /// never written to engine variables.
        /// </summary>
        public string ProxyServerPassword { get; set; }        

        public string ProxyServerUserName { get; set; }

        public string SqlCollation
        {
            get
            {
                if (!Engine.StringVariables.Contains(SqlCollationVariable))
                {
                    return null;
                }
                else
                {
                    return Engine.StringVariables[SqlCollationVariable];
                }
            }
            set
            {
                Engine.StringVariables[SqlCollationVariable] = value;
            }
        }

        /// <summary>
        /// Stored as an ordinary engine string variable and read back raw without formatting; it is
        /// null when unset.
        /// </summary>
        public string SQLServerSAPassword
        {
            get
            {
                if (!Engine.StringVariables.Contains(SqlServerSAPasswordVariable))
                {
                    return null;
                }
                else
                {
                    return Engine.StringVariables[SqlServerSAPasswordVariable];
                }
            }
            set
            {
                Engine.StringVariables[SqlServerSAPasswordVariable] = value;
            }
        }

        public bool ForcedRestartPackageHasBeenSeen { get; set; }
        public LaunchAction PlannedAction { get; set; }
        public bool IsLicenseAgreementAccepted { get; set; }

        public string ConfigurationWizardSettingsFileName { get; set; }
        public string BootstrapperFilename { get; set; }
        public string BootstrapperId { get; set; }
        public bool DisableCompatibilityChecks { get; set; }

        public string BootstrapperApiBaseUrl { get; set; }
        public IList<string> CommandLineFeatureNames { get; private set; }

        public SqlServerSelection CommandLineSqlServerSelection { get; set; }

        /// <summary>
        /// Anything other than Passive or Full counts as silent, so Display.None, Display.Embedded
        /// and Display.Unknown all return true.
        /// </summary>
        public bool IsSilentInstall
        {
            get
            {
                return this.Command.Display != Display.Passive && this.Command.Display != Display.Full;
            }
        }

        public bool Update { get; set; }

        public Context ProxyContext { get; set; }

        /// <summary>
        /// Only Install gets extra preparation, with derived engine variables written before
        /// Engine.Plan runs; any other action is just recorded and passed through.
        /// </summary>
        public void Plan(LaunchAction action)
        {
            if (action == LaunchAction.Install)
            {
                Engine.Log(LogLevel.Verbose, "Planning - action = install");

                // The pre-NTA config wizard arguments depend on the database choice: with SQL
                // Express it gets a silent run driven by a new settings file, otherwise only a
                // switch that stops it launching the web console.
                if (this.InstallNta)
                {                    
                    if (this.InstallSqlExpress)
                    {
                        Engine.Log(LogLevel.Verbose, "Setting pre-NTA Express config wizard variable.");

                        string settingsPath = CreateConfigWizardSettingFileForPreNtaInstall();
                        // For example -silent -cfg:"C:\Users\me\AppData\Local\Temp\tmp1A2B.tmp".
                        Engine.StringVariables[BurnBundleBeforeNtaInstallCwArgs] = "-silent -cfg:\"" + settingsPath + "\"";
                    }
                    else
                    {
                        Engine.Log(LogLevel.Verbose, "Setting pre-NTA Advanced config wizard variables.");

                        Engine.StringVariables[BurnBundleBeforeNtaInstallCwArgs] = "-DisableLaunchWebConsole";
                    }                   
                }

                // This variable is only ever written as "yes", so a non-silent run leaves whatever
                // value it already had.
                if (this.IsSilentInstall)
                {
                    Engine.StringVariables[BurnBundleIsSilentInstall] = "yes";
                }

                // Licensor arguments are set only when NCM is chosen and not already installed,
                // and Express is added if SQL Express is chosen or the run is silent; a silent
                // install onto an existing SQL server therefore still gets "/noui /Express".
                if (this.InstallNcm && !this.NcmInstalled)
                {
                    if (this.InstallSqlExpress || this.IsSilentInstall)
                    {
                        Engine.StringVariables[BurnBundleNcmLicensorArgs] = "/noui /Express";
                    }
                    else
                    {
                        Engine.StringVariables[BurnBundleNcmLicensorArgs] = "/noui";
                    }
                }          
            }

            // PlannedAction is recorded before the engine call.
            this.PlannedAction = action;
            Engine.Plan(action);
        }

        public HttpWebRequest CreateWebRequest(string uri)
        {
            Engine.Log(LogLevel.Verbose, String.Format("Constructing web request to '{0}'", uri));

            HttpWebRequest request = (HttpWebRequest) WebRequest.Create(uri);
            request.UserAgent = "WixInstall" + this.Version.ToString();

            return request;
        }

        /// <summary>
        /// InstallCore and InstallHA do not update on their own when other flags or the registry
        /// change; they are current only after this method runs.
        /// </summary>
        public void RecalculateInstallCore()
        {
            // InstallCore becomes true when any of ten flags is set (Ipam, Ncm, Npm, Nta, Sam,
            // Srm, Toolset, Udt, Vnqm, Wpm), while Dpa, Vman, WinPcap, SqlExpress and HA do not
            // count; the old value is overwritten either way.
            this.InstallCore = InstallIpam || InstallNcm || InstallNpm || InstallNta || InstallSam || InstallSrm || InstallToolset || InstallUdt || InstallVnqm || InstallWpm;
            
            string regKeyFormat = @"HKEY_LOCAL_MACHINE\SOFTWARE{0}\ValteMex\HighAvailability";
            // Both branches read the 32-bit registry view. A 32-bit process is redirected to
            // Wow6432Node by Windows, and a 64-bit process names it explicitly, e.g.
            // HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\ValteMex\HighAvailability.
            string regKeyPath = String.Format(regKeyFormat, IntPtr.Size == 4 ? String.Empty : @"\Wow6432Node");
            // Registry.GetValue returns null when the key does not exist and the null default when
            // the value is missing, and the as string cast turns a non-string value into null as
            // well.
            string haInstallType = Microsoft.Win32.Registry.GetValue(regKeyPath, "InstallType", null) as string;
            // Any value except "NoHA", in any letter case, turns HA on, including null:
            // String.Compare("NoHA", null) is positive, so a machine without the key gets
            // InstallHA true, while "noha" compares as 0 and gives false.
            InstallHA = String.Compare("NoHA", haInstallType, StringComparison.OrdinalIgnoreCase) != 0;
        }

        /// <summary>
        /// Wraps the creation of the empty settings file so that its path, which ends up in the
        /// config wizard arguments, is logged.
        /// </summary>
        string CreateConfigWizardSettingFileForPreNtaInstall()
        {
            string settingsPath = CreateEmptyConfigWizardSettingFile();
            Engine.Log(LogLevel.Verbose, "Pre-NTA install Config Wizard settings file created: " + settingsPath);
            return settingsPath;
        }

        /// <summary>
        /// Path.GetTempFileName creates a new zero-byte file with a unique name in the user's temp
        /// folder, which WriteAllLines then overwrites with an empty SilentConfig root; each call
        /// makes a new file.
        /// </summary>
        public string CreateEmptyConfigWizardSettingFile()
        {
            string settingsPath = Path.GetTempFileName();

            File.WriteAllLines(settingsPath, new string[]
            {
                "<?xml version='1.0' encoding='utf-8'?>",
                "<SilentConfig>",
                "</SilentConfig>"
            });
            return settingsPath;
        }

        public string SessionId { get; set; }
    }
}
