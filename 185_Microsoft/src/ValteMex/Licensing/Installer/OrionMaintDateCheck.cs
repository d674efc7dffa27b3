/*
 * Runs as a small program whose exit code tells an installer whether to go on: 0 allows the
 * install, 1 means maintenance expired and 2 means bad arguments. Each "/check:" argument names a
 * product and a version, which are checked against the licenses the license manager returns. If
 * maintenance ended before the product's release date, the MaintenanceExpired dialog is shown
 * until the user cancels or a re-check passes. The release date defaults to the link time stamped
 * in this program's own file header.
 */
namespace ValteMex.Licensing.Installer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using ValteMex.Licensing.Framework;

    internal static class OrionMaintDateCheck
    {
        [STAThread]
        private static int Main()
        {
            try
            {
                return RunChecks();
            }
            catch (Exception)
            {
                // Exceptions escaping the checks, including an unreadable file header in
                // RetrieveLinkerTimestamp, give AllowInstall rather than blocking the install.
                return (int)ReturnCodes.AllowInstall;
            }
        }

        private static int RunChecks()
        {
            var exeTimestamp = RetrieveLinkerTimestamp();

            // parse arguments
            foreach (var item in from x in NamedCommandLineArgs()
                                 where x.Key == "check"
                                 select x.Value)
            {
                // The expected form is name;version[;licenseVersion[;yyyy-MM-dd release date]];
                // for example, "/check:Prod;9.0.0;9" gives three fields. Fewer than two fields or
                // more than four is an error. The key comparison above is case-sensitive, so
                // "/Check:" is ignored.
                var args = item.Split(';');
                if (args.Length < 2 || args.Length > 4)
                {
                    return (int)ReturnCodes.InvalidArgs;
                }

                var name = args[0];
                var productVersion = LicenseHelper.GetProductVersionFromProductVersionString(args[1]);
                var licenseVersion = LicenseHelper.GetLicenseVersionFromProductVersion(args[1]);

                // An explicit third field replaces the license version derived from the version
                // string.
                if (args.Length > 2 && !int.TryParse(args[2], out licenseVersion))
                {
                    return (int)ReturnCodes.InvalidArgs;
                }

                var productRtm = exeTimestamp;
                if (args.Length > 3 && !DateTime.TryParseExact(args[3], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out productRtm))
                {
                    return (int)ReturnCodes.InvalidArgs;
                }

                bool leaveLoop = false;
                // Runs the check again after each Retry, so an activation done through the wizard
                // is picked up; a passing check moves on to the next /check argument.
                while (!leaveLoop)
                {
                    if (PerformMaintenanceCheck(name, licenseVersion, productRtm) == ReturnCodes.AllowInstall)
                    {
                        leaveLoop = true;
                        continue;
                    }

                    // Maintenance expired. If silent, return immediately.
                    if (IsSilent())
                    {
                        return (int)ReturnCodes.MaintenanceExpired;
                    }

                    // Show UI, handle the buttons
                    var res = ShowForm(name, productVersion, licenseVersion, productRtm);
                    switch (res)
                    {
                        case DialogResult.Retry:
                            // reload
                            continue;
                        case DialogResult.Cancel:
                            return (int)ReturnCodes.MaintenanceExpired;
                        // Any other dialog result ends the loop without another check and allows
                        // the install.
                        default:
                            leaveLoop = true;
                            break;
                    }
                } // while (!leaveLoop)
            }

            return (int)ReturnCodes.AllowInstall;
        }

        private static bool _init;
        private static DialogResult ShowForm(string productName, ProductVersionData productVersion, int licenseVersion, DateTime productRtm)
        {
            // SetCompatibleTextRenderingDefault throws once a window has been created, so the flag
            // limits both calls to the first time the form is shown.
            if (!_init)
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                _init = true;
            }

            var bringWindowToFront = ContainsTopMostArg();
            var obj = new MaintenanceExpired(productName, productVersion, licenseVersion, productRtm, bringWindowToFront);
            return obj.ShowDialog();
        }

        private static ReturnCodes PerformMaintenanceCheck(string productName, int licenseVersion, DateTime productRtm)
        {
            // try to check if product is properly licensed
            try
            {
                var instance = LicenseManager.GetInstanceForMaintDateCheckOnly();
                var licenses = instance.GetLicenses(
                           productName, // we are already passed a name of the product
                           new Version(), //we are not checking version 
                           string.Empty, //we are not checking activation key
                           licenseVersion,
                           productRtm,
                           false, true, true);
                // if we have any license which is not trial -> proceed with install
                if (licenses.Length == 0)
                {
                    return ReturnCodes.AllowInstall;
                }

                // Only the first returned license is judged; an evaluation, evaluation-extension
                // or free tool license lets the install go on.
                var lic = licenses[0];
                if (lic.LicenseType == LicenseType.Evaluation
                    || lic.LicenseType == LicenseType.EvalExtension
                    || lic.LicenseType == LicenseType.FreeTool)
                {
                    return ReturnCodes.AllowInstall;
                }
                    
                var maintExpiration = lic.MaintenanceExpiration;
                // For example, maintenance that ended one day before the release date returns
                // MaintenanceExpired, while maintenance ending on that date or later passes.
                if (maintExpiration < productRtm)
                {
                    return ReturnCodes.MaintenanceExpired;
                }
            }
            catch (Exception)
            {
                // We like it permissive
            }

            return ReturnCodes.AllowInstall;
        }

        private static DateTime RetrieveLinkerTimestamp()
        {
            string filePath = Assembly.GetCallingAssembly().Location;
            // The PE headers must lie within these first 2048 bytes, or BitConverter throws below.
            byte[] buffer = new byte[2048];
            Stream stream = null;
            try
            {
                stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                stream.Read(buffer, 0, 2048);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            // Offset 0x3c of the DOS header holds the file offset of the PE signature. Eight bytes
            // past it, after the signature, machine and section count, sits the COFF TimeDateStamp
            // in seconds since the Unix epoch.
            int machOffset = BitConverter.ToInt32(buffer, 0x3c);
            int timestampOffset = BitConverter.ToInt32(buffer, machOffset + 8);
            DateTime result = new DateTime(1970, 1, 1, 0, 0, 0);
            result = result.AddSeconds((double)timestampOffset);
            // Moves the UTC time to local time by adding only the whole-hour part of the zone's
            // offset for that time.
            result = result.AddHours((double)TimeZone.CurrentTimeZone.GetUtcOffset(result).Hours);
            return result;
        }

        private enum ReturnCodes
        {
            AllowInstall = 0,
            MaintenanceExpired = 1,
            InvalidArgs = 2
        }

        private static bool ContainsTopMostArg()
        {
            // Matches only the exact argument "/topmost", in any letter case; it has no colon, so
            // NamedCommandLineArgs never yields it.
            return Environment.GetCommandLineArgs().Contains("/topmost", StringComparer.InvariantCultureIgnoreCase);
        }

        private static bool IsSilent()
        { 
            return Environment.GetCommandLineArgs().Contains("/silent", StringComparer.InvariantCultureIgnoreCase);
        }

        private static IEnumerable<KeyValuePair<string, string>> NamedCommandLineArgs()
        {
            // Only arguments that start with "/" and contain a colon become pairs, split at the
            // first colon; for example, "/check:A;1.0:x" gives name "check" and value "A;1.0:x".
            foreach (var arg in Environment.GetCommandLineArgs().Where(x => x.StartsWith("/")))
            {
                var sep = arg.IndexOf(':');
                if (sep < 0)
                {
                    continue;
                }

                var name = arg.Substring(1, sep - 1);
                var value = arg.Substring(sep + 1);
                yield return new KeyValuePair<string, string>(name, value);
            }
        }
    }
}
