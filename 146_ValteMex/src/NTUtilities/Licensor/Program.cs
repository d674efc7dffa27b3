/*
 * Entry point for the licensing tool. With "/silent" it reads activation values from "/name=value"
 * arguments and activates online without any window. Otherwise it loads the installed license,
 * falls back to the activation wizard when loading throws a licensing exception, and shows
 * MainForm once a license is obtained. A "configwizard" switch launches a separate configuration
 * executable from the parent folder instead of the status form. Failures are reported through
 * message boxes and the shared log.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using ValteMex.Logging;
using ValteMex.Licensing.Framework;
using ValteMex.Licensing.Framework.LARW;
using System.Reflection;
using NTUtilities.Licensing.Common;
using System.Security.Principal;
using System.IO;

namespace ValteMex.NTUtilities.Licensor
{
  static class Program
  {
    private static readonly Log _log = new Log();

    /// <summary>
    /// Compared by List.Contains with default string equality, so only an exact, case-sensitive
    /// "/silent" argument turns on silent mode.
    /// </summary>
    private const string SILENT_INSTALL_ARGUMENT = "/silent";

    /// <summary>
    /// These keys match the text between "/" and "=" in an argument, so "/email=..." fills the
    /// email entry.
    /// </summary>
    private const string ACTIVATION_KEY_ARGUMENT = "key";
    private const string ACTIVATION_EMAIL_ARGUMENT = "email";
    private const string ACTIVATION_FIRST_NAME_ARGUMENT = "firstname";
    private const string ACTIVATION_LAST_NAME_ARGUMENT = "lastname";
    private const string ACTIVATION_PHONE_NUMBER_ARGUMENT = "phone";
    private const string ACTIVATION_PROXY_ADDRESS_ARGUMENT = "proxy";
    private const string ACTIVATION_PROXY_PORT_ARGUMENT = "proxyport";
    private const string ACTIVATION_PROXY_USER_ARGUMENT = "proxyuser";
    private const string ACTIVATION_PROXY_PASSWORD_ARGUMENT = "proxypassword";

    [STAThread]
    static void Main(string[] args)
    {
      Dictionary<string, string> activationArguments = new Dictionary<string, string>();

      List<string> argsList = new List<string>(args);
      bool silentInstallation = argsList.Contains(SILENT_INSTALL_ARGUMENT);

      if (silentInstallation)
      {
        // Every key is preset to "" so RunLicensingWindow can index the dictionary for options
        // that were never passed.
        activationArguments[ACTIVATION_KEY_ARGUMENT] = "";
        activationArguments[ACTIVATION_EMAIL_ARGUMENT] = "";
        activationArguments[ACTIVATION_FIRST_NAME_ARGUMENT] = "";
        activationArguments[ACTIVATION_LAST_NAME_ARGUMENT] = "";
        activationArguments[ACTIVATION_PHONE_NUMBER_ARGUMENT] = "";
        activationArguments[ACTIVATION_PROXY_ADDRESS_ARGUMENT] = "";
        activationArguments[ACTIVATION_PROXY_PORT_ARGUMENT] = "";
        activationArguments[ACTIVATION_PROXY_USER_ARGUMENT] = "";
        activationArguments[ACTIVATION_PROXY_PASSWORD_ARGUMENT] = "";

        foreach(string arg in argsList)
        {
          if (arg.StartsWith("/"))
          {
            // For example, "/key=ABC" has '=' at index 4, giving key "key" and value "ABC". An
            // argument with no '=' (such as "/silent") or ending in '=' is skipped and keeps the
            // preset "". Keys are case-sensitive, so "/Key=ABC" adds a separate entry that is
            // never read.
            int equalSignIndex = arg.IndexOf("=");
            if (equalSignIndex != -1 && equalSignIndex != arg.Length - 1)
            {
              string value = arg.Substring(equalSignIndex + 1);
              // A value of "0" is treated like an omitted value and stored as "".
              if (value == "0")
              {
                value = "";
              }
              activationArguments[arg.Substring(1, equalSignIndex - 1)] = value;
            }
          }
        }
      }

      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(true);

      // A null result means no license was obtained, so neither the config wizard nor the status
      // form runs.
      var license = RunLicensingWindow(silentInstallation, activationArguments);
      if (license == null) return;

      // FindArg accepts "-configwizard" or "/configwizard" in any case, while the silent-mode
      // arguments need the '/' prefix.
      if (FindArg(args, "configwizard") >= 0)
      {
        RunConfigWizard();
        return;
      }

      if (!silentInstallation)
      {
        Application.Run(new MainForm(license));
      }
    }

    /// <summary>
    /// Returns the zero-based position of the first argument that, after trimming, equals "-name"
    /// or "/name" ignoring case, or -1 if there is none. i is incremented before the test, hence i
    /// - 1. Arguments shorter than two characters cannot hold both prefix and name.
    /// </summary>
    private static int FindArg(string[] args, string name)
    {
      var i = 0;
      foreach (var arg in args)
      {
        ++i;
        var a = arg.Trim();
        if (a.Length < 2) continue;
        if ((a.Substring(0, 1) == "-" || a.Substring(0, 1) == "/") &&
            a.Substring(1).Equals(name, StringComparison.OrdinalIgnoreCase))
          return i - 1;
      }

      return -1;
    }

    /// <summary>
    /// The first GetLicense call, with false, only surfaces security and initialization failures,
    /// because the finally block discards its result. Silent mode then activates online.
    /// Interactive mode calls GetLicense with true and falls back to the activation wizard.
    /// </summary>
    private static IProductLicense RunLicensingWindow(bool silentInstallation,
                                                      Dictionary<string, string> activationArguments)
    {
      IProductLicense license = null;
      LicenseManager licenseManager = null; // uninitialized, so license manager could stay in not started state
      try
      {
        licenseManager = new LicenseManager();
        license = licenseManager.GetLicense(LicenseInfo.ProductName, LicenseInfo.Version, false, LicenseInfo.BuildTime);
      }
      catch (System.Security.SecurityException ex)
      {
        // A user without administrator rights is told so first. In both cases the error is logged
        // and null is returned.
        if (!IsAdministrator())
        {
          MessageBox.Show("The activation wizard must be run with administrator privilege.", "Licensing Error",
                          MessageBoxButtons.OK, MessageBoxIcon.Hand);
          Application.Exit();
        }
        _log.Error("Some security error occurred.", ex);
        Application.Exit();
        return null;
      }
      catch (ProductLicenseNotFoundException)
      {
      }
      catch (NullReferenceException)
      {
        MessageBox.Show("Could not initialize license manager.", "Licensing Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
        Application.Exit();
      }
      finally
      {
        license = null; // to ensure protected section is thrown away
      }

      // license is null here, and the silent branch never assigns it, so Main returns right after
      // activation and the outcome appears only in the log.
      if (silentInstallation)
      {
        var details = new ActivationDetails();
        details.ActivationKey = activationArguments[ACTIVATION_KEY_ARGUMENT];
        details.ProductName = LicenseInfo.ProductName;
        // Only the major version number is sent, for example "5" for version 5.2.
        details.ProductVersion = LicenseInfo.Version.Major.ToString();
        details.ProductRtmDate = LicenseInfo.BuildTime;
        details.EmailAddress = activationArguments[ACTIVATION_EMAIL_ARGUMENT];
        details.FirstName = activationArguments[ACTIVATION_FIRST_NAME_ARGUMENT];
        details.LastName = activationArguments[ACTIVATION_LAST_NAME_ARGUMENT];
        details.PhoneNumber = activationArguments[ACTIVATION_PHONE_NUMBER_ARGUMENT];
        // An empty proxy address means no proxy. A non-empty proxy user selects the overload that
        // also passes user and password.
        if (activationArguments[ACTIVATION_PROXY_ADDRESS_ARGUMENT] != "")
        {
          if (activationArguments[ACTIVATION_PROXY_USER_ARGUMENT] != "")
          {
            details.Proxy = new ProxyDetails(
              activationArguments[ACTIVATION_PROXY_ADDRESS_ARGUMENT], activationArguments[ACTIVATION_PROXY_PORT_ARGUMENT],
              activationArguments[ACTIVATION_PROXY_USER_ARGUMENT], activationArguments[ACTIVATION_PROXY_PASSWORD_ARGUMENT]);
          }
          else
          {
            details.Proxy = new ProxyDetails(activationArguments[ACTIVATION_PROXY_ADDRESS_ARGUMENT], activationArguments[ACTIVATION_PROXY_PORT_ARGUMENT]);
          }
        }
        else
        {
          details.Proxy = null;
        }
        // Success or failure is only logged. No message box is shown in this branch.
        var response = LicenseManager.ActivateLicenseOnline(details);
        if (response.activationResult == ActivationResultValues.Successful)
        {
          _log.Info("License has been activated successfully");
        }
        else
        {
          _log.Error("License activation failed. " + response.message);
        }
      }
      else
      {
        try
        {
          // Reuses the manager from the first attempt, which is null only if its constructor
          // threw.
          if (licenseManager == null)
          {
            licenseManager = new LicenseManager();
          }
          license = licenseManager.GetLicense(LicenseInfo.ProductName, LicenseInfo.Version, true, LicenseInfo.BuildTime);
        }
        catch (NullReferenceException)
        {
          MessageBox.Show("Could not initialize license manager.", "Licensing Error",
                          MessageBoxButtons.OK, MessageBoxIcon.Hand);
          Application.Exit();
        }
        catch (ProductLicenseNotFoundException)
        {
        }
        catch (ValteMexLicensingException)
        {
          // no license, so let's show the activation wizard
          if (!IsAdministrator())
          {
            MessageBox.Show("The activation wizard must be run with administrator privilege.", "Licensing Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
            Application.Exit();
          }
          // Version.ToString(1) passes a single component, for example "5" from 5.2.0.0.
          var activationWizard = LicenseManager.GetActivationWizard(LicenseInfo.ProductName,
                                                                    LicenseInfo.Version.ToString(1),
                                                                    LicenseInfo.BuildTime);
          activationWizard.ShowDialog();

          // The reload runs once after the wizard closes. Any failure leaves license null, so Main
          // exits without showing the status form.
          try
          {
            // and now let's try to load the license one more time
            license = licenseManager.GetLicense(LicenseInfo.ProductName, LicenseInfo.Version,
                                                false, LicenseInfo.BuildTime);
          }
          catch (Exception)
          {
            // do not bother user with this exception, only inform about unlicensed product
          }
        }
        catch (System.Security.SecurityException ex)
        {
          if (!IsAdministrator())
          {
            MessageBox.Show("The activation wizard must be run with administrator privilege.", "Licensing Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
            Application.Exit();
          }
          _log.Error("Some security error occurred.", ex);
          Application.Exit();
          return null;
        }
      }
      return license;
    }

    /// <summary>
    /// True only when the current Windows token is in the built-in Administrators role. Under UAC
    /// an unelevated process reports false.
    /// </summary>
    private static bool IsAdministrator()
    {
      var identity = WindowsIdentity.GetCurrent();
      var principal = new WindowsPrincipal(identity);
      return principal.IsInRole(WindowsBuiltInRole.Administrator);
    }

    /// <summary>
    /// Resolves "..\ConfigurationWizard.exe" against the folder holding this assembly. GetFileName
    /// gives the file part, GetDirectoryName gives "..", and GetFullPath collapses it, so for an
    /// assembly in X\Licensor the wizard runs from X with X as its working folder. It starts with
    /// no arguments and is not waited on. The result is false only when starting fails, and Main
    /// ignores it.
    /// </summary>
    private static bool RunConfigWizard()
    {
      try
      {
        string exeName = Path.GetFileName("..\\ConfigurationWizard.exe");
        string workingFolder;
        string debugFlags = null;
        bool waitForExit = false;

        string programFolder = Path.GetDirectoryName("..\\ConfigurationWizard.exe");
        programFolder = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), programFolder);
        workingFolder = Path.GetFullPath(programFolder);
        exeName = Path.Combine(workingFolder, exeName);

        ProcessStartInfo startInfo = new ProcessStartInfo(exeName);
        startInfo.WindowStyle = ProcessWindowStyle.Normal;
        startInfo.WorkingDirectory = workingFolder;
        startInfo.CreateNoWindow = false;
        startInfo.Arguments = debugFlags;
        startInfo.UseShellExecute = false;

        Process process = new Process();
        process.StartInfo = startInfo;
        process.Start();
        if (waitForExit)
        {
          process.WaitForExit();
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
