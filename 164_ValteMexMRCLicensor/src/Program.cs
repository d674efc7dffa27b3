/*
 * Runs a Windows Forms licensing front end: Main reads command-line switches, RunLicensingWindow
 * gets the license services and picks or creates a license, and Main then starts a configuration
 * wizard process, shows the status window, or ends. Licenses for two products are read from one
 * inventory, and GetBetterLicense chooses between them. With /silent, the key, contact details and
 * proxy settings come from /name=value switches and the key is activated online without dialogs;
 * without it, splash, contact or activation dialogs are shown. GetLicensesInteractive stamps
 * version and release data on a license for the length of a lookup, and ActivateLocalLicense loads
 * a license file found in the current directory.
 */
extern alias NTULicensor;
using MainForm = NTULicensor::ValteMex.NTUtilities.Licensor.MainForm; // the status window is the NT utilities licensor's
using TelneLor;
using MRC.Licensing.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using global::ValteMex.Licensing.Gen4;
using global::ValteMex.Licensing.Gen4.Interfaces;
using global::ValteMex.Licensing.Gen4.Management;
using global::ValteMex.Licensing.Gen4.Models;
using ValteMex.Logging;
using ValteMex.MRC.Licensor.Properties;
using ValteMex.Licensing.Gen4.Utils;

namespace ValteMex.MRC.Licensor
{
    /// <summary>
    /// Static entry class; all state is the shared logger and the argument-name constants, and
    /// every method runs on the single STA UI thread.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// One logger instance shared by every method here; Log.Configure in Main must run before
        /// it writes anything useful.
        /// </summary>
        private static readonly Log _log = new Log();

        /// <summary>
        /// Matched as a whole argument with List.Contains, so it is case-sensitive and must be
        /// exactly "/silent", with no value attached.
        /// </summary>
        private const string SILENT_INSTALL_ARGUMENT = "/silent";
        /// <summary>
        /// These names are the dictionary keys that silent-mode parsing fills, written without the
        /// leading slash or the "=value" part; lookups are case-sensitive, so "/Key=X" would be
        /// stored under "Key" and never read.
        /// </summary>
        private const string ACTIVATION_KEY_ARGUMENT = "key";
        private const string ACTIVATION_EMAIL_ARGUMENT = "email";
        private const string ACTIVATION_FIRST_NAME_ARGUMENT = "firstname";
        private const string ACTIVATION_LAST_NAME_ARGUMENT = "lastname";
        private const string ACTIVATION_PHONE_NUMBER_ARGUMENT = "phone";
        private const string ACTIVATION_PROXY_ADDRESS_ARGUMENT = "proxy";
        private const string ACTIVATION_PROXY_PORT_ARGUMENT = "proxyport";
        private const string ACTIVATION_PROXY_USER_ARGUMENT = "proxyuser";
        private const string ACTIVATION_PROXY_PASSWORD_ARGUMENT = "proxypass";

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Logging is configured first so that failures in the licensing library check below
            // are recorded.
            Log.Configure();
            _log.Info("Licensor started");

            // The location of the assembly that defines LicenseServiceSource is passed to the
            // checker, which reports problems through the callback that logs the message and shows
            // an error box.
            Assembly licensingAssembly = Assembly.GetAssembly(typeof(LicenseServiceSource));
            LicensingGen4Checker.CheckLicensingGen4(licensingAssembly.Location, (message) =>
            {
                _log.Error(message);
                MessageBox.Show("Problem with loading ValteMex.Licensing.Gen4.dll. Application will be terminated.",
                                BuildInfo.ApplicationName,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            });

            // Default empty values for activation arguments:
            Dictionary<string, string> dicActivation = new Dictionary<string, string>();
            List<string> arguments = new List<string>(args);
            // Silent mode is decided only by the exact "/silent" argument; other switches are read
            // as activation data only when it is present.
            bool isSilentInstall = arguments.Contains(SILENT_INSTALL_ARGUMENT);
            ILicenseDetail license;

            // Every key is pre-set to an empty string so RunLicensingWindow can index any of them
            // without a missing-key exception, whatever the command line held.
            if (isSilentInstall)
            {
                dicActivation[ACTIVATION_KEY_ARGUMENT] = "";
                dicActivation[ACTIVATION_EMAIL_ARGUMENT] = "";
                dicActivation[ACTIVATION_FIRST_NAME_ARGUMENT] = "";
                dicActivation[ACTIVATION_LAST_NAME_ARGUMENT] = "";
                dicActivation[ACTIVATION_PHONE_NUMBER_ARGUMENT] = "";
                dicActivation[ACTIVATION_PROXY_ADDRESS_ARGUMENT] = "";
                dicActivation[ACTIVATION_PROXY_PORT_ARGUMENT] = "";
                dicActivation[ACTIVATION_PROXY_USER_ARGUMENT] = "";
                dicActivation[ACTIVATION_PROXY_PASSWORD_ARGUMENT] = "";

                // Each "/name=value" argument overwrites its key. For example "/key=ABC" stores
                // "ABC" under "key", "/a=b=c" stores "b=c" under "a" because only the first '='
                // splits, and "/email=" or "/silent" are skipped because the '=' is last or
                // absent.
                foreach (string argument in arguments)
                {
                    if (argument.StartsWith("/"))
                    {
                        int indexOfEquals = argument.IndexOf("=");

                        if (indexOfEquals != -1 && indexOfEquals != argument.Length - 1)
                        {
                            string value = argument.Substring(indexOfEquals + 1);

                            // A value of exactly "0" stands for "leave empty", so "/proxy=0"
                            // stores an empty string, the same as omitting the switch.
                            if (value == "0")
                            {
                                value = string.Empty;
                            }

                            // The key is the text between the leading slash and the first '=';
                            // names not in the constant list are stored too but never read.
                            dicActivation[argument.Substring(1, indexOfEquals - 1)] = value;
                        }
                    }
                }
            }

            // Visual styles and the text rendering default are set before RunLicensingWindow
            // creates any dialogs, as WinForms requires.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(true);

            license = RunLicensingWindow(isSilentInstall, dicActivation);

            // A null license means the licensing step ended without a usable license, so no wizard
            // or status window is started.
            if (license == null)
            {
                return;
            }

            // The "configwizard" switch takes the place of the status window; the wizard's success
            // or failure result is not checked.
            if (FindArg(args, "configwizard") >= 0)
            {
                RunConfigWizard();
            }
            else
            {
                // Silent runs end here without showing any window once activation has been
                // attempted.
                if (!isSilentInstall)
                {
                    Application.Run(new MainForm(license));
                }
            }
        }


        /// <summary>
        /// Returns the zero-based index of the first argument that, once trimmed, is "-" or "/"
        /// followed by the name, ignoring case, or -1 when none matches. For args {"/silent", "
        /// -ConfigWizard "} and name "configwizard" the counter is 2 at the match, so 1 is
        /// returned; "/configwizard=1" does not match because the whole rest must equal the name.
        /// </summary>
        private static int FindArg(string[] args, string name)
        {
            int i = 0;
            foreach (string s in args)
            {
                i++;
                string a = s.Trim();
                if (a.Length >= 2)
                {
                    if ((a.Substring(0, 1) == "-") || (a.Substring(0, 1) == "/"))
                    {
                        if (a.Substring(1).Equals(name, StringComparison.OrdinalIgnoreCase))
                        {
                            return i - 1;
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Stamps the optional release date and version on the product-version details of the given
        /// license, optionally shows the license splash, then returns every license in the
        /// inventory for that license's product and version, and finally puts back the original
        /// date and version. It returns null when, in interactive mode, the splash license has no
        /// product-version details. An empty array reaches callers as an IndexOutOfRangeException
        /// when they read element 0.
        /// </summary>
        private static ILicenseDetail[] GetLicensesInteractive(ILicenseServices services, ILicenseDetail license,
            System.Version productVersion, string productVersionSpecification, DateTime? rtmDate,
            bool interactive)
        {
            ILicenseInventory inventory = services.GetService<ILicenseInventory>();
            ILicenseDetail interactiveLicense = license;
            // The details object is changed in place and restored after the listing, so the
            // overrides only affect the lookups made in between.
            var details = inventory.ManageProductVersionDetails(interactiveLicense);
            var origRtm = details.Rtm;
            var origVersion = details.Version;
            if (rtmDate.HasValue)
            {
                details.Rtm = rtmDate;
            } // Set detail.Rtm only if the value was explicitly provided

            if (productVersion != null)
            {
                details.Version = productVersion;
            } // Version is optional in some cases of GetLicensesInteractive

            if (interactive)
            {
                // The splash is shown for the first Trial license of the same product and version
                // if one exists, otherwise for the license passed in.
                ILicenseDetail splashLicense = inventory.GetLicenses(interactiveLicense.ProductName, interactiveLicense.LicenseVersion,
                        x => x == LicenseType.Trial).FirstOrDefault() ?? interactiveLicense;

                if (inventory.ManageProductVersionDetails(splashLicense) == null)
                {
                    return null;
                }

                // The splash call blocks until the dialog closes; the inventory is listed only
                // afterwards, so any license the user activated there is included.
                new WinformsUserInterface(services).ShowLicenseSplash(splashLicense, false);
            }

            var licenses = inventory.GetLicenses(interactiveLicense.ProductName, interactiveLicense.LicenseVersion,
                null);
            details.Rtm = origRtm;
            details.Version = origVersion;

            return licenses.ToArray();
        }

        /// <summary>
        /// Picks the preferred of two licenses; a null one loses to the other. When both are Trial
        /// the one with more days left wins, and a tie keeps the first: Trial with 5 days against
        /// Trial with 10 returns the second, 7 against 7 returns the first. In every other case the
        /// greater numeric LicenseType wins, and equal types return the second.
        /// </summary>
        public static ILicenseDetail GetBetterLicense(ILicenseDetail firstLicense, ILicenseDetail secondLicense)
        {
            if (firstLicense == null)
                return secondLicense;
            if (secondLicense == null)
                return firstLicense;

            if (secondLicense.LicenseType == firstLicense.LicenseType && secondLicense.LicenseType == LicenseType.Trial)
            { 
                if (secondLicense.ExpirationDaysLeft <= firstLicense.ExpirationDaysLeft)
                    return firstLicense;
                else
                    return secondLicense;
            }

            if (firstLicense.LicenseType > secondLicense.LicenseType)
                return firstLicense;
            return secondLicense;
        }

        /// <summary>
        /// Looks up the wildcard pattern in the current working directory, not the executable's
        /// folder, and returns the file text read as ASCII only when exactly one file matches; zero
        /// or several matches are logged and give an empty string.
        /// </summary>
        private static string GetLicFile(string licFilePath)
        {
            var dir = new DirectoryInfo(".");
            FileInfo[] fileInfo = dir.GetFiles(licFilePath);

            if (fileInfo.Length == 1)
            {
                return File.ReadAllText(fileInfo[0].Name, Encoding.ASCII);
            }
            else
            {
                _log.ErrorFormat("License file is ambiguous or not found ({0})", licFilePath);
                return string.Empty;
            }
        }

        /// <summary>
        /// Loads a license file through the offline management service and logs the status and
        /// activation key of the first load result. Any exception is logged and swallowed, so
        /// startup goes on whether or not the file loaded.
        /// </summary>
        private static void ActivateLocalLicense(ILicenseServices licServices, string licFileName)
        {
            try
            {
                IOfflineManagement licOffline = licServices.GetService<IOfflineManagement>();
                string licFileContent = GetLicFile(licFileName);
                LoadLicenseResult loadResult = licOffline.LoadContent(licFileContent).FirstOrDefault();

                if (loadResult.Status != LoadLicenseResult.State.Success)
                {
                    _log.ErrorFormat("Local license activation was unsuccessful ({0} - {1})", loadResult.Status.ToString(), loadResult.Details.ActivationKey);
                }
                else
                {
                    _log.InfoFormat("Local license activation was successful ({0} - {1})", loadResult.Status.ToString(), loadResult.Details.ActivationKey);
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("An unknown error occured during local license activation ({0})", ex.Message);
            }
        }

        /// <summary>
        /// Gets the license services, creates and locally activates a first license when neither
        /// product has one, picks the better of the two products' licenses, and then either
        /// activates it silently with the command-line data or runs the interactive dialogs.
        /// Returns the license Main should use, or null when services could not be created, in
        /// which case Main ends.
        /// </summary>
        private static ILicenseDetail RunLicensingWindow(bool silentInstallation, Dictionary<string, string> activationArguments)
        {
            ILicenseServices licenseServices = null;
            try
            {
                licenseServices = new LicenseServiceSource().Services();
            }
            catch (SecurityException ex)
            {
                // A SecurityException while creating the services is reported as a
                // missing-administrator problem only when the process is not in the Administrators
                // role; in both cases null is returned so Main stops.
                if (!IsAdministrator())
                {
                    _log.Error("Licensing Error. The activation wizard must be run with administrator privilege.",
                        ex);
                    MessageBox.Show("The activation wizard must be run with administrator privilege.",
                        "Licensing Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Application.Exit();
                }

                _log.Error("Some security error occurred.", ex);
                Application.Exit();
                return null;
            }

            // Services that come back null without an exception are treated as fatal: the user is
            // told and null ends the run.
            if (licenseServices == null)
            {
                _log.Error("Licensing Error. Could not initialize license services");
                MessageBox.Show("Could not initialize license services.", "Licensing Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
                return null;
            }

            var inventory = licenseServices.GetService<ILicenseInventory>();

            // Create initial MRC license if not exists...
            try
            {
                // Only the first license of each product is looked at; the first product is set up
                // only when it has none or its first one is an ExpiredTrial, and only when the
                // second product has no license at all.
                var lics1 = inventory.GetLicenses(global::MRC.Licensing.Common.LicenseInfo.ProductName, global::MRC.Licensing.Common.LicenseInfo.LicenseVersion, null).ToArray();
                var lics2 = inventory.GetLicenses(NTUtilities.Licensing.Common.LicenseInfo.ProductName, NTUtilities.Licensing.Common.LicenseInfo.LicenseVersion, null).ToArray();
                if (lics1.Length == 0 || lics1[0].LicenseType == LicenseType.ExpiredTrial)
                {
                    if (lics2.Length == 0)
                    {
                        ILicenseDetail nonconfiguredLicense = null;
                        {
                            // The new empty license gets this build's time and version as its
                            // release details before a "DMRC-*.lic" file from the current
                            // directory is loaded, and the licenses are then listed without any
                            // dialog.
                            ILicenseDetail dmrcEmptyLicense = inventory.Initialize(global::MRC.Licensing.Common.LicenseInfo.ProductName, global::MRC.Licensing.Common.LicenseInfo.LicenseVersion);
                            var details0 = inventory.ManageProductVersionDetails(dmrcEmptyLicense);
                            details0.Rtm = global::MRC.Licensing.Common.BuildInfo.BuildTime;
                            details0.Version = global::MRC.Licensing.Common.BuildInfo.Version;
                            ActivateLocalLicense(licenseServices, "DMRC-*.lic");
                            nonconfiguredLicense = GetLicensesInteractive(licenseServices, dmrcEmptyLicense,
                                global::MRC.Licensing.Common.LicenseInfo.Version, global::MRC.Licensing.Common.LicenseInfo.ProductVersionSpecification,
                                global::MRC.Licensing.Common.LicenseInfo.BuildTime, false)[0];

                            // A silent run with no key stops here and returns the newly set up
                            // license, skipping online activation and the choice below.
                            if (activationArguments[ACTIVATION_KEY_ARGUMENT] == "")
                            {
                                return nonconfiguredLicense;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures while setting up the first license are only logged, so the normal
                // lookup and selection below still run.
                _log.Warn("Not being able to create initial MRC license", ex);
            }

            ILicenseDetail licMrc = null;
            try
            {
                // Reading element 0 of an empty list throws, and the catch leaves licMrc null,
                // which GetBetterLicense treats as "no license".
                licMrc = inventory.GetLicenses(global::MRC.Licensing.Common.LicenseInfo.ProductName, global::MRC.Licensing.Common.LicenseInfo.LicenseVersion, null).ToArray()[0];
            }
            catch (Exception ex)
            {
                _log.Warn("Not being able to get the MRC license is not a problem", ex);
            }

            ILicenseDetail licNtu = null;
            try
            {
                licNtu = inventory.GetLicenses(NTUtilities.Licensing.Common.LicenseInfo.ProductName, NTUtilities.Licensing.Common.LicenseInfo.LicenseVersion, null).ToArray()[0];
            }
            catch (Exception ex)
            {
                _log.Warn("Not being able to get the NTU license is not a problem", ex);
            }
            // With only one product licensed, the other value is null and the licensed one is
            // chosen.
            var license = GetBetterLicense(licMrc, licNtu);

            if (silentInstallation)
            {
                var licenseContentService = licenseServices.GetService<IOnlineManagement>();
                OnlineResult onlineResult = null;

                // A non-empty proxy address makes a proxy config from address, port, user and
                // password and saves it; with no address the online service's proxy config is
                // cleared, so activation connects without one.
                if (activationArguments[ACTIVATION_PROXY_ADDRESS_ARGUMENT] != "")
                {
                    try
                    {
                        var service = licenseServices.GetService<IOnlineManagement>();
                        ProxyUtils.SetProxyDetails(service, new ProxyDetails 
                        {
                            DisallowProxyUse = false,
                            ProxyUri = !string.IsNullOrWhiteSpace(activationArguments[ACTIVATION_PROXY_ADDRESS_ARGUMENT])
                            ? new UriBuilder(activationArguments[ACTIVATION_PROXY_ADDRESS_ARGUMENT] ?? string.Empty)
                            {
                                Port = Convert.ToInt32(activationArguments[ACTIVATION_PROXY_PORT_ARGUMENT])
                            }.Uri.ToString()
                            : null,
                            Username = activationArguments[ACTIVATION_PROXY_USER_ARGUMENT],
                            Password = activationArguments[ACTIVATION_PROXY_PASSWORD_ARGUMENT]
                        }, true);

                        if (service.SaveProxyConfig())
                        {
                            _log.Info("Save proxy config successful.");
                        }
                        else
                        {
                            _log.Error("Save proxy config unsuccessful.");
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.ErrorFormat("Save proxy config failed {0}", ex.Message);
                    }
                }
                else
                {
                    licenseContentService.ProxyConfig = null;
                }

                // Contact details from the command line go with the activation request; omitted
                // switches send empty strings.
                licenseContentService.ContactInfo = new UserDetailsData
                {
                    FirstName = activationArguments[ACTIVATION_FIRST_NAME_ARGUMENT],
                    LastName = activationArguments[ACTIVATION_LAST_NAME_ARGUMENT],
                    Email = activationArguments[ACTIVATION_EMAIL_ARGUMENT],
                    Phone = activationArguments[ACTIVATION_PHONE_NUMBER_ARGUMENT]
                };

                // Activation is asynchronous; the continuation copies the result out and Wait
                // blocks the UI thread until it has, so onlineResult is set before it is checked.
                licenseContentService.Activate(license, activationArguments[ACTIVATION_KEY_ARGUMENT])
                    .ContinueWith(task => onlineResult = task.Result)
                    .Wait();

                if (onlineResult.Success)
                {
                    _log.Info("Silent license activation succeeded.");
                }
                else
                {
                    _log.Error("Silent license activation failed. " + onlineResult.LastError.Message);
                }
            }
            else
            {
                try
                {
                    // A missing license, or one that is neither Commercial nor ExpiredTrial, leads
                    // to a new license and the interactive splash, and the first listed license
                    // becomes the result.
                    if (license == null || (license.LicenseType != LicenseType.Commercial && license.LicenseType != LicenseType.ExpiredTrial))
                    {
                        ILicenseDetail licenseDetail = inventory.Initialize(global::MRC.Licensing.Common.LicenseInfo.ProductName, global::MRC.Licensing.Common.LicenseInfo.LicenseVersion);
                        var licenses = GetLicensesInteractive(licenseServices, licenseDetail,
                            global::MRC.Licensing.Common.LicenseInfo.Version, global::MRC.Licensing.Common.LicenseInfo.ProductVersionSpecification,
                            global::MRC.Licensing.Common.LicenseInfo.BuildTime, true);
                        license = licenses[0];
                    }
                    else if (license.LicenseType != LicenseType.ExpiredTrial)
                    {
                        var ui = new WinformsUserInterface(licenseServices) { TopMost = true };

                        ui.ShowContactInfo(license);
                    }
                }
                catch (SecurityException ex)
                {
                    if (!IsAdministrator())
                    {
                        _log.Error("Licensing Error. The activation wizard must be run with administrator privilege.", ex);
                        MessageBox.Show("The activation wizard must be run with administrator privilege.", "Licensing Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Application.Exit();
                    }

                    _log.Error("Some security error occurred.", ex);
                    Application.Exit();
                    return null;
                }
                catch (IndexOutOfRangeException)
                {
                    // When we show "new" license dialog and the user clicks on "later" button.
                    // GetLicensesInteractive() returns empty array and exception during the accessing of license[0] in previous instruction.
                }
                catch (Exception ex)
                {
                    if (!IsAdministrator())
                    {
                        _log.Error("Licensing Error. The activation wizard must be run with administrator privilege.", ex);
                        MessageBox.Show("The activation wizard must be run with administrator privilege.", "Licensing Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Application.Exit();
                    }

                    _log.Warn("We got some exception during try to get better license during first try ", ex);
                    var ui = new WinformsUserInterface(licenseServices);
                    ILicenseDetail licenseDetail = inventory.Initialize(global::MRC.Licensing.Common.LicenseInfo.ProductName, global::MRC.Licensing.Common.LicenseInfo.LicenseVersion);
                    ui.ShowActivationPrompt(licenseDetail);
                    try
                    {
                        var licenses = GetLicensesInteractive(licenseServices, licenseDetail,
                            global::MRC.Licensing.Common.LicenseInfo.Version, global::MRC.Licensing.Common.LicenseInfo.ProductVersionSpecification,
                            global::MRC.Licensing.Common.LicenseInfo.BuildTime, false);
                        license = licenses[0];
                    }
                    catch (Exception e)
                    {
                        _log.Warn("We got some exception during try to get better license ", e);
                    }
                }
            }

            return license;
        }

        /// <summary>
        /// True only when the current Windows token is in the built-in Administrators role; under
        /// UAC a process that has not been elevated reports false.
        /// </summary>
        private static bool IsAdministrator()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Starts ConfigurationWizard.exe from the folder above this executable's own folder, not
        /// the current directory, and returns false only when starting fails. For an executable in
        /// C:\App\bin the working directory becomes C:\App and the binary
        /// C:\App\ConfigurationWizard.exe.
        /// </summary>
        static bool RunConfigWizard()
        {
            // The relative path is split into the file name "ConfigurationWizard.exe" and the
            // directory "..", and the directory is later resolved against the executable's
            // location.
            string wizardbinary = Path.GetFileName("..\\ConfigurationWizard.exe");
            string workingdir = Path.GetDirectoryName("..\\ConfigurationWizard.exe");
            string args = null;
            int wait = 0;
            try
            {
                workingdir = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), workingdir);
                workingdir = Path.GetFullPath(workingdir);

                wizardbinary = System.IO.Path.Combine(workingdir, wizardbinary);
                ProcessStartInfo pi = new ProcessStartInfo(wizardbinary);
                pi.WindowStyle = ProcessWindowStyle.Normal;

                pi.WorkingDirectory = workingdir;
                pi.CreateNoWindow = false;
                pi.Arguments = args;
                // With shell execute off, the binary is run directly from the resolved full path
                // in that working directory.
                pi.UseShellExecute = false;
                Process p = new Process();
                p.StartInfo = pi;
                p.Start();
                if (wait != 0)
                {
                    p.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                _log.Error("unable to start configuration wizard.", ex);
                return false;
            }
                
            return true;
        }

    }
}
