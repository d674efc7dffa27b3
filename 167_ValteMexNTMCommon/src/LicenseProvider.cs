/*
 * Finds the installed license for this application through the licensing library's inventory
 * service. If no license with days left exists, it runs an external registration tool with
 * elevation, waits for it to close, and looks again. Every public entry point ends in the
 * three-argument GetLicense, and one shared instance is reached through Instance. Failures are
 * logged, and in that case the result is null.
 */
#region Usings

using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using ValteMex.Licensing.Gen4;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Logging;

#endregion

namespace ValteMex.NTM.Common
{
    public sealed class LicenseProvider
    {
        private static readonly LicenseProvider _instance = new LicenseProvider();

        public static LicenseProvider Instance => _instance;

        private Log _log = new Log("LicenseProvider");

        private LicenseProvider()
        {
        }

        public ILicenseDetail GetLicense() => GetLicense(true, true);

        public ILicenseDetail GetLicense(bool interactive) => GetLicense(interactive, true, false);

        public ILicenseDetail RefreshLicense() => GetLicense(false, true, true);

        /// <summary>
        /// Takes the first license for this application name and license version that has at least
        /// one expiration day left. Returns true when no such license was found, which tells the
        /// caller to run the registration tool.
        /// </summary>
        private bool GetLicenseFromInventory(out ILicenseDetail item)
        {
            item = null;
            var serviceLocator = new LicenseServiceSource().Services();
            ILicenseInventory inventoryService = serviceLocator.GetService<ILicenseInventory>();

            IEnumerable<ILicenseDetail> licenses = inventoryService.GetLicenses(LicenseInfo.ApplicationName, LicenseInfo.LicenseVersion, null);

            item = licenses.FirstOrDefault(license => license.ExpirationDaysLeft > 0);

            // don't retry if the license is installed and valid
            return item == null || item.ExpirationDaysLeft < 1;
        }

        private ILicenseDetail GetLicense(bool interactive, bool retry, bool forceRefresh)
        {
            ILicenseDetail license = null;
            _log.Debug("Checking the NTM license");
            try
            {
                // The second lookup happens only after the tool has closed. Its result, which may
                // still be null, is what the method returns.
                if (GetLicenseFromInventory(out license))
                {
                    InvokeSwLicReg();

                    // If we throw out the license, let's try to grab it
                    GetLicenseFromInventory(out license);
                }
            }
            catch (Exception e)
            {
                _log.Error("Failed to get license. Exception: " + e);
            }

            return license;
        }

        private ILicenseDetail GetLicense(bool interactive, bool retry) => GetLicense(interactive, retry, false);

        private void InvokeSwLicReg()
        {
            _log.Debug("Starting SWLICREG");
            // Application.StartupPath is the folder of the running executable, so the tool is
            // expected in a subfolder beside it.
            string path = System.Windows.Forms.Application.StartupPath;
            string activateTool = Path.Combine(path, "SwLicReg\\SWLicReg.exe");

            try
            {
                if (!File.Exists(activateTool))
                {
                    _log.Debug($"Invalid Path {path} {activateTool}");
                }
                else
                {
                    // The runas verb asks Windows for elevation and works only with
                    // UseShellExecute set. If the user declines, Start throws and the catch below
                    // logs the error.
                    Process act = new Process
                    {
                        StartInfo = new ProcessStartInfo
                        {
                            Verb = "runas",
                            UseShellExecute = true,
                            Arguments = "client",
                            FileName = activateTool,
                        },
                    };
                    act.Start();
                    // Blocks the calling thread until the tool exits, so the next inventory lookup
                    // sees whatever it registered.
                    act.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("SwLicReg.exe failed: {0}; Stack: {1} {2}", ex.Message, ex.StackTrace, activateTool);
            }
        }
    }
}
