/*
 * Makes sure a product license exists, optionally activates it from command-line switches, and
 * then either launches a separate configuration wizard or shows the license summary form. Main
 * checks that the licensing library loads, parses /name=value switches when /silent is present,
 * and passes them to RunLicensingWindow. That method first reads the installed licenses, loading a
 * bundled 14-day evaluation file when none exist. It then either activates online without any UI
 * or shows the library's contact, splash and activation dialogs. GetLicensesInteractive
 * temporarily swaps the product version details while it queries the inventory, and a null license
 * from RunLicensingWindow ends the program.
 */
using System.Collections.Generic;
using System.Diagnostics;
using ValteMex.Licensing.Gen4;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Management;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Utils;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using NTUtilities.Licensing.Common;
using ValteMex.Logging;

namespace ValteMex.NTUtilities.Licensor
{
    static class Program
    {
        /// <summary>
        /// Matched exactly and case-sensitively against whole arguments by List.Contains, so
        /// /SILENT does not turn on silent mode.
        /// </summary>
        private const string SILENT_INSTALL_ARGUMENT = "/silent";
        /// <summary>
        /// These names are the keys of the activation dictionary; a switch such as /key=ABC is
        /// stored under "key", so the switch text must match this casing exactly.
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
        private static readonly Log _log = new Log();

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            ValteMex.Logging.Log.Configure();
            _log.Info("Licensor started");

            // This callback only logs and shows a message box; it does not itself stop Main.
            TelneLor.LicensingGen4Checker.CheckLicensingGen4(Assembly.GetAssembly(typeof(LicenseServiceSource)).Location, message =>
            {
                _log.Error(message);
                MessageBox.Show("Problem with loading ValteMex.Licensing.Gen4.dll. Application will be terminated."
                    , BuildInfo.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            });

            var activationArguments = new Dictionary<string, string>();
            List<string> arguments = new List<string>(args);
            bool silentInstallation = arguments.Contains(SILENT_INSTALL_ARGUMENT);
            ILicenseDetail license;

            // Check for activation arguments
            if (silentInstallation)
            {
                // Every key is preset to an empty string so the later lookups in
                // RunLicensingWindow find a value even when a switch is missing.
                activationArguments[ACTIVATION_KEY_ARGUMENT] = "";
                activationArguments[ACTIVATION_EMAIL_ARGUMENT] = "";
                activationArguments[ACTIVATION_FIRST_NAME_ARGUMENT] = "";
                activationArguments[ACTIVATION_LAST_NAME_ARGUMENT] = "";
                activationArguments[ACTIVATION_PHONE_NUMBER_ARGUMENT] = "";
                activationArguments[ACTIVATION_PROXY_ADDRESS_ARGUMENT] = "";
                activationArguments[ACTIVATION_PROXY_PORT_ARGUMENT] = "";
                activationArguments[ACTIVATION_PROXY_USER_ARGUMENT] = "";
                activationArguments[ACTIVATION_PROXY_PASSWORD_ARGUMENT] = "";

                foreach (var arg in arguments)
                {
                    // Example: for /phone=555, index is 6, the key is arg.Substring(1, 5) =
                    // "phone" and the value is "555". A switch with no '=' (such as /silent) or
                    // with nothing after it (such as /phone=) is skipped, and its key stays empty.
                    if (arg.StartsWith("/"))
                    {
                        int index = arg.IndexOf("=");
                        if (index != -1 && index != arg.Length - 1)
                        {
                            string value = arg.Substring(index + 1);
                            // A value of exactly 0 is the way to give an empty value; /proxy=0
                            // leaves the proxy key empty, which later selects the no-proxy branch.
                            if (value == "0")
                            {
                                // need to pass empty string otherwise exception is thrown
                                value = string.Empty;
                            }
                            // Unknown switch names become extra keys that nothing below reads, and
                            // a later duplicate switch overwrites an earlier one.
                            activationArguments[arg.Substring(1, index - 1)] = value;
                        }
                    }
                }
            }

            // Visual styles and text rendering are set before any form or licensing dialog is
            // created, as Windows Forms requires.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(true);

            // In silent mode this activates without UI; otherwise it may show the licensing
            // dialogs.
            license = RunLicensingWindow(silentInstallation, activationArguments);
            if (license == null)
            {
                // A null license means licensing could not be established, so neither the wizard
                // nor the form runs.
                return;
            }

            // The configwizard switch takes priority over the summary form; in silent mode without
            // it, the program ends with no window.
            int runConfigWizard = FindArg(args, "configwizard");
            if (runConfigWizard >= 0)
            {
                RunConfigWizard();
            }
            else if (!silentInstallation)
            {
                Application.Run(new MainForm(license));
            }
        }

        /// <summary>
        /// Returns the zero-based position of the first argument that, after trimming, is - or /
        /// followed by name in any case, or -1 if none matches. Example: {"/silent", "
        /// -ConfigWizard "} with "configwizard" returns 1. Arguments shorter than two characters
        /// are skipped.
        /// </summary>
        private static int FindArg(string[] args, string name)
        {
            int i = 0;
            foreach (string a in args)
            {
                i++;
                string arg = a.Trim();
                if (arg.Length >= 2)
                {
                    // found a command line switch
                    if (arg.Substring(0, 1) == "-" || arg.Substring(0, 1) == "/")
                    {
                        if (arg.Substring(1).Equals(name, StringComparison.OrdinalIgnoreCase))
                        {
                            // found it
                            return i - 1;
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Gets the details of each license available in this instance.  If the RTM and/or Version is specified, local services
        /// use these while the licenses are retrieved.  If interactive is true, the license splash is shown first.
        /// </summary>
        private static ILicenseDetail[] GetLicensesInteractive(ILicenseServices services, ILicenseDetail license, Version productVersion, string productVersionSpecification, DateTime? rtmDate, bool interactive)
        {
            var licenseInventory = services.GetService<ILicenseInventory>();
            var productVersionDetails = licenseInventory.ManageProductVersionDetails(license);

            // The current Rtm and Version are saved so they can be restored; non-null rtmDate and
            // productVersion override them only for the length of this call.
            var oldRtm = productVersionDetails.Rtm;
            var oldVersion = productVersionDetails.Version;
            if (rtmDate.HasValue)
                productVersionDetails.Rtm = rtmDate;
            if (productVersion != null)
                productVersionDetails.Version = productVersion;

            if (interactive)
            {
                // For the splash, the first evaluation license with the same product name and
                // license version is preferred, falling back to the given license.
                var defaultLicense = (licenseInventory.GetLicenses(license.ProductName, license.LicenseVersion,
                    (type) => (type == LicenseType.Evaluation))).FirstOrDefault() ?? license;

                // Returning null here makes callers that index the result with [0] throw
                // NullReferenceException, which the handlers in RunLicensingWindow catch.
                if (licenseInventory.ManageProductVersionDetails(defaultLicense) == null)
                    return null;

                new WinformsUserInterface(services).ShowLicenseSplash(defaultLicense, false);
            }

            // Queried while the temporary Rtm and Version are still set.
            var result = licenseInventory.GetLicenses(license.ProductName, license.LicenseVersion);

            // Restored so later calls using the same details object see the original values.
            productVersionDetails.Rtm = oldRtm;
            productVersionDetails.Version = oldVersion;

            return result.ToArray();
        }

        private static string GetLicFile(string licFilePath)
        {
            // The license text is read as ASCII; a relative path is resolved against the current
            // working directory.
            if (File.Exists(licFilePath))
                return File.ReadAllText(licFilePath, Encoding.ASCII);

            _log.ErrorFormat("License file not found ({0})", licFilePath);
            // Returns an empty string instead of throwing, so the failure surfaces at the load
            // step in Create14DayEval.
            return string.Empty;
        }

        private static void Create14DayEval(ILicenseServices licServices, string licFileName)
        {
            try
            {
                var offlineActivation = licServices.GetService<IOfflineManagement>();
                var licContent = GetLicFile(licFileName);
                // Only the first load result is checked; if LoadContent yields none, result is
                // null and the exception that follows is logged by the catch below.
                var result = offlineActivation.LoadContent(licContent).FirstOrDefault();

                if (result.Status != LoadLicenseResult.State.Loaded)
                {
                    _log.ErrorFormat("14-day evaluation license activation was unsuccessful ({0} - {1})", result.Status.ToString(), result.Details.ActivationKey);
                }
                else
                {
                    _log.InfoFormat("14-day evaluation license activation was successful ({0} - {1})", result.Status.ToString(), result.Details.ActivationKey);
                }
            }
            catch (System.Exception ex)
            {
                // Every failure is logged and swallowed, so the caller always reads the inventory
                // again afterwards.
                _log.ErrorFormat("An unknown error occured during 14-day evaluation license activation ({0})", ex.Message);
            }
        }

        private static ILicenseDetail RunLicensingWindow(bool silentInstallation, Dictionary<string, string> activationArguments)
        {
            // Starts null and is only replaced by a successful lookup; each catch below either
            // keeps the current value or returns null.
            ILicenseDetail license = null;
            ILicenseServices services = null;
            bool contactInfoNeeded = false;

            try
            {
                services = new LicenseServiceSource().Services();
                var licenseInventory = services.GetService<ILicenseInventory>();
                // The returned record supplies the product name and license version that
                // GetLicensesInteractive filters on.
                ILicenseDetail currentLicense = licenseInventory
                    .Initialize(LicenseInfo.ProductName, LicenseInfo.LicenseVersion);
                // First pass, with no UI; the Rtm and version come from this build's LicenseInfo.
                ILicenseDetail[] licenses = GetLicensesInteractive(services, currentLicense, LicenseInfo.Version, LicenseInfo.ProductVersionSpecification, LicenseInfo.BuildTime, false);
                if (licenses.Length == 0)
                {
                    // With no license installed, the bundled evaluation file is loaded and the
                    // inventory is read again. If it is still empty, indexing [0] throws
                    // IndexOutOfRangeException, which is caught below with license left null.
                    Create14DayEval(services, "DRS-10-Evaluation.lic");
                    license =
                        GetLicensesInteractive(services, currentLicense, LicenseInfo.Version, LicenseInfo.ProductVersionSpecification, LicenseInfo.BuildTime, false)[0];
                }
                else
                {
                    license = licenses[0];
                }
              
                if (license != null)
                {
                    // Entitlement and Trial licenses bring up the contact-information dialog in
                    // the interactive phase.
                    if (license.LicenseType == LicenseType.Entitlement || license.LicenseType == LicenseType.Trial)
                    {
                        contactInfoNeeded = true;
                    }
                }
            }
            catch (System.Security.SecurityException ex)
            {
                // Both branches log and return null, so Main ends; a non-administrator also sees a
                // message box first.
                if (!IsAdministrator())
                {
                    _log.Error($"Licensing Error. The activation wizard must be run with administrator privilege.", ex);
                    MessageBox.Show("The activation wizard must be run with administrator privilege.", "Licensing Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Application.Exit();
                }
                _log.Error($"Some security error occurred.", ex);
                Application.Exit();
                return null;
            }
            catch (IndexOutOfRangeException)
            {}
            catch (NullReferenceException ex)
            {
                // Unlike the security case, this handler and the empty IndexOutOfRangeException
                // handler above fall through to the activation phase below, with license possibly
                // still null.
                _log.Error($"Licensing Error. Could not initialize license services.", ex);
                MessageBox.Show("Could not initialize license services.", "Licensing Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
            }

            // Silent phase: sets proxy and contact details from the switches, then activates
            // online with the key, blocking until it completes.
            if (silentInstallation)
            {
                ILicenseServices services1 = services;
                var onlineActivation = services1.GetService<IOnlineManagement>();
                OnlineResult result = null;
                if (activationArguments[ACTIVATION_PROXY_ADDRESS_ARGUMENT] != "")
                {
                    try
                    {
                        ILicenseServices services2 = services;
                        var proxyDetails = services2.GetService<IOnlineManagement>();
                        // Convert.ToInt32 throws if proxyport is empty or not a number; the catch
                        // below logs it and activation goes on without the proxy being saved.
                        proxyDetails.SetProxyDetails(new ProxyDetails
                        {
                            DisallowProxyUse = false,
                            ProxyUri = !string.IsNullOrWhiteSpace(activationArguments[ACTIVATION_PROXY_ADDRESS_ARGUMENT])
                                ? new UriBuilder(activationArguments[ACTIVATION_PROXY_ADDRESS_ARGUMENT] ?? string.Empty)
                                {
                                    Port = Convert.ToInt32(activationArguments[ACTIVATION_PROXY_PORT_ARGUMENT])
                                }.Uri.ToString() : null,
                            Username = activationArguments[ACTIVATION_PROXY_USER_ARGUMENT],
                            Password = activationArguments[ACTIVATION_PROXY_PASSWORD_ARGUMENT]
                        }, true);
                        // A false result is only logged; activation proceeds either way.
                        if (proxyDetails.SaveProxyConfig())
                        {
                            _log.Info("Save proxy config successful.");

                        }
                        else
                        {
                            _log.Error("Save proxy config unsuccessful.");
                        }
                    }
                    catch(Exception ex)
                    {
                        _log.ErrorFormat("Save proxy config failed {0}", ex.Message);
                    }
                }
                else
                {
                    onlineActivation.ProxyConfig = null;
                }
                // Contact fields come straight from the switches and stay empty strings when a
                // switch was not given.
                onlineActivation.ContactInfo = new UserDetailsData
                {
                    FirstName = activationArguments[ACTIVATION_FIRST_NAME_ARGUMENT],
                    LastName = activationArguments[ACTIVATION_LAST_NAME_ARGUMENT],
                    Email = activationArguments[ACTIVATION_EMAIL_ARGUMENT],
                    Phone = activationArguments[ACTIVATION_PHONE_NUMBER_ARGUMENT],
                };

                // Activate returns a task; the continuation copies its result, and Wait blocks
                // this thread until the copy is made, so result is set before it is read.
                onlineActivation.Activate(license, activationArguments[ACTIVATION_KEY_ARGUMENT])
                    .ContinueWith(task =>
                    {
                        result = task.Result;
                    })
                    .Wait();
                // Success or failure is only logged and the license object is returned either way,
                // so a failed activation does not make Main exit.
                if (result.Success)
                {
                    _log.Info("Silent license activation succeeded.");
                }
                else
                {
                    _log.Error("Silent license activation failed. " + result.LastError.Message);
                }
            }
            else
            {
                try
                {
                    // services can be null here when the first phase failed before creating it.
                    if (services == null)
                    {
                        services = new LicenseServiceSource().Services();
                    }
                    var licenseInventory = services.GetService<ILicenseInventory>();
                    // The contact dialog is shown before the splash, using the license found in
                    // the first phase.
                    if (contactInfoNeeded)
                    {
                        new WinformsUserInterface(services)
                        {
                            TopMost = true
                        }.ShowContactInfo(license);                            
                    }
                    ILicenseDetail currentLicense = licenseInventory
                        .Initialize(LicenseInfo.ProductName, LicenseInfo.LicenseVersion);
                    // Second pass with interactive true shows the license splash; its first result
                    // replaces the earlier license.
                    license = GetLicensesInteractive(services, currentLicense, LicenseInfo.Version, LicenseInfo.ProductVersionSpecification, LicenseInfo.BuildTime, !silentInstallation)[0];
                }
                catch (NullReferenceException)
                {
                    _log.Error($"Licensing Error. Could not initialize license services");
                    MessageBox.Show("Could not initialize license services.", "Licensing Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Application.Exit();                    
                }
                catch (IndexOutOfRangeException)
                {}
                catch (System.Security.SecurityException ex)
                {
                    // As in the first phase, a security failure ends the program with null,
                    // whereas the IndexOutOfRangeException handler above keeps the earlier
                    // license.
                    if (!IsAdministrator())
                    {
                        _log.Error($"Licensing Error. The activation wizard must be run with administrator privilege.", ex);
                        MessageBox.Show("The activation wizard must be run with administrator privilege.", "Licensing Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Application.Exit();
                    }
                    _log.Error($"Some security error occurred.", ex);
                    Application.Exit();
                    return null;
                }
                catch (Exception ex)
                {
                    // Any other failure: after the optional privilege message, the activation
                    // prompt is shown for the current license and the inventory is read once more
                    // without UI. If that also fails, the earlier license is returned.
                    if (!IsAdministrator())
                    {
                        _log.Error($"Licensing Error. The activation wizard must be run with administrator privilege.", ex);
                        MessageBox.Show("The activation wizard must be run with administrator privilege.", "Licensing Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Application.Exit();
                    }
                    _log.Warn("We got some exception during try to get product license during first try ", ex);
                    var licenseInventory = services.GetService<ILicenseInventory>();
                    var winformsUserInterface = new WinformsUserInterface(services);
                    ILicenseDetail currentLicense = licenseInventory
                        .Initialize(LicenseInfo.ProductName, LicenseInfo.LicenseVersion);
                    winformsUserInterface.ShowActivationPrompt(currentLicense);
                    try
                    {
                        license = GetLicensesInteractive(services, currentLicense, LicenseInfo.Version, LicenseInfo.ProductVersionSpecification, LicenseInfo.BuildTime, false)[0];
                    }
                    catch (Exception exception)
                    {
                        _log.Warn("We got some exception during try to get product license ", exception);
                    }                    
                }
            }

            return license;
        }

        /// <summary>
        /// Checks the current process token for the built-in Administrators role; under UAC, a
        /// non-elevated process of an administrator account reports false.
        /// </summary>
        private static bool IsAdministrator()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            bool isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
            return isAdmin;
        }

        private static bool RunConfigWizard()
        {
            try
            {
                // get the path to the configuration wizard
                string exePath = Path.GetFileName("..\\ConfigurationWizard.exe");

                string DLLDir = null;
                string Params = null;
                // Params null and WaitForExit 0 mean no arguments are passed and the call returns
                // without waiting for the wizard.
                int WaitForExit = 0;
                string wzdDir = Path.GetDirectoryName("..\\ConfigurationWizard.exe");
                // Example: with this assembly in <dir>\Licensor, GetFileName gives
                // ConfigurationWizard.exe and GetDirectoryName gives "..". GetFullPath then
                // resolves <dir>\Licensor\.. to <dir>, so the wizard starts from
                // <dir>\ConfigurationWizard.exe with <dir> as its working directory.
                wzdDir = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), wzdDir);

                DLLDir = Path.GetFullPath(wzdDir);
                exePath = Path.Combine(DLLDir, exePath);

                // Prepare the process to run
                ProcessStartInfo start = new ProcessStartInfo(exePath);
                start.WindowStyle = ProcessWindowStyle.Normal;
                start.WorkingDirectory = DLLDir;
                start.CreateNoWindow = false;
                start.Arguments = Params;
                // With UseShellExecute false, the executable is started directly from the resolved
                // full path.
                start.UseShellExecute = false;

                Process process = new Process();
                process.StartInfo = start;
                process.Start();

                // Do you want to wait for a exit code
                if (WaitForExit != 0)
                    process.WaitForExit();
            }
            catch (System.Exception ex)
            {
                _log.Error($"unable to start configuration wizard.", ex);
                // Start failures, such as a missing executable, are logged and reported as false
                // instead of propagating.
                return false;
            }

            return true;
        }
    }
}
