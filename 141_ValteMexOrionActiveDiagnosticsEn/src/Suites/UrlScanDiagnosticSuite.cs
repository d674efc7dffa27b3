/*
 * Checks whether the UrlScan IIS filter is installed and, if it is, searches the site's recent IIS
 * log files for a rejection token. IsUrlScanInstalled decides first whether any IIS lookup happens
 * at all. GetIisLogFolder reads the IIS major version from the registry and picks either the
 * ServerManager lookup or the ADSI metabase lookup. Both lookups find the site whose name equals
 * OrionWebSiteName, throw a LocalizedApplicationException when no site matches, and return the log
 * directory joined with "W3SVC" plus the site id. The first matching log line produces a warning;
 * if none matches, the result is success.
 */
namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites
{
    using System;
    using System.DirectoryServices;
    using System.IO;
    using System.Linq;

    using Microsoft.Win32;
    using Microsoft.Web.Administration;

    using ValteMex.Orion.ActiveDiagnostics.Common;
    using ValteMex.Orion.ActiveDiagnostics.Strings;
    using ExecutionContext = ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;

    [DiagnosticSuite(typeof(Resources), "UrlScanConflictsDiagnosticTestName")]
    public class UrlScanDiagnosticSuite : DiagnosticSuite
    {
        /// <summary>
        /// Both lookups compare this value with == against IIS site names, so a site whose name
        /// differs only in letter case is not found.
        /// </summary>
        private const string OrionWebSiteName = "ValteMex NetPerfMon";

        [Diagnostic(
            typeof(Resources), 
            "UrlScanDiagnosticSuiteName", 
            ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.ActiveDiagnostics | ExecutionContext.SuiteExecutionScenarioOptions.UpgradeInstall, 
            PreflightRole = ExecutionContext.PreflightSuiteRole.Main)]
        public IDiagnosticResult UrlScanConflicts()
        {
            // Returning here skips the registry and IIS queries entirely.
            if (!IsUrlScanInstalled())
            {
                return this.Success(Resources.UrlScanNotInstalledSuccessMessage);
            }

            var logFiles = Directory.GetFiles(GetIisLogFolder());

            foreach (var f in logFiles)
            {
                var fileInfo = new FileInfo(f);
                // Only files written in the last 24 hours by local clock are read; at noon, a file
                // last written at 11:00 the previous day is skipped.
                if (fileInfo.LastWriteTime > DateTime.Now.AddDays(-1))
                {
                    // Reported as a 1-based line number. It is also incremented for blank lines,
                    // so it matches the file position: a token on the third line reports 3.
                    int counter = 1;

                    // FileShare.ReadWrite allows the file to be opened while IIS still holds it
                    // open for writing.
                    using (FileStream streamReader = new System.IO.FileStream(f, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                    using (StreamReader reader = new StreamReader(streamReader))
                    {
                        while (!reader.EndOfStream)
                        {
                            string line = reader.ReadLine();
                            if (!string.IsNullOrEmpty(line))
                            {
                                // The first match in any file ends the whole scan. Files are
                                // visited in the order Directory.GetFiles returns them.
                                if (line.Contains(Resources.UrlScanRejectionToken))
                                {
                                    var result = this.Warning(Resources.UrlScanInterferingWarningMessage, f, counter);
                                    result.Resolution = Resources.UrlScanInterferingWarningResolution;
                                    result.KnowledgeBaseArticleNumber = 2612;
                                    return result;
                                }
                            }
                            
                            counter++;
                        }
                    }
                }
            }

            return this.Success(Resources.UrlScanNotInterferingSuccessMessage);
        }
        
        private static string GetIisLogFolder()
        {
            // IIS 7 and later is queried through ServerManager; lower versions use the ADSI
            // metabase path.
            if (GetIisMajorVersion() >= 7)
            {
                return GetIisLogFolderModern();
            }

            return GetIisLogFolderLegacy();
        }

        private static string GetIisLogFolderLegacy()
        {
            using (DirectoryEntry w3SvcEntry = new DirectoryEntry("IIS://localhost/W3SVC"))
            {
                foreach (DirectoryEntry ide in w3SvcEntry.Children)
                {
                    var val = ide.Properties["ServerComment"];
                    // ServerComment holds the site's display name in the metabase. The count check
                    // skips sites that have no such value.
                    if (val != null && val.Count > 0 && val[0].ToString() == OrionWebSiteName)
                    {
                        // The child's Name is used as the site id, so a log directory of C:\logs
                        // and a child named 1 give C:\logs\W3SVC1.
                        string logDir = ide.Properties["LogFileDirectory"][0].ToString();
                        string websiteId = "W3SVC" + ide.Name;
                        return Path.Combine(logDir, websiteId);
                    }
                }

                // The same resource accessor supplies the message text and is also handed to the
                // default-locale helper.
                Func<string> message = () => Resources.LIBCODE_PS0_94;
                throw new LocalizedApplicationException(
                        message.Invoke(), LocalizeMessageHelper.GetMessageInDefaultLocale(message));
            }
        }
        
        private static string GetIisLogFolderModern()
        {
            using (var server = new ServerManager())
            {
                var orionSite = server.Sites.FirstOrDefault(x => x.Name == OrionWebSiteName);
                if (orionSite == null)
                {
                    Func<string> message = () => Resources.LIBCODE_PS0_94;
                    throw new LocalizedApplicationException(
                        message.Invoke(), LocalizeMessageHelper.GetMessageInDefaultLocale(message));
                }

                // The configured log directory can contain environment variables such as
                // %SystemDrive%, so it is expanded before Path.Combine.
                string logDir = Environment.ExpandEnvironmentVariables(orionSite.LogFile.Directory);
                string websiteId = "W3SVC" + orionSite.Id.ToString();
                return Path.Combine(logDir, websiteId);
            }
        }

        private static int GetIisMajorVersion()
        {
            // The value is read from the 32-bit registry view. A MajorVersion of 6 sends
            // GetIisLogFolder to the legacy path.
            using (var view32Key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                using (var metadataKey = view32Key.OpenSubKey(@"SOFTWARE\Microsoft\InetStp"))
                {
                    return (int)metadataKey.GetValue("MajorVersion");
                }
            }
        }

        private static bool IsUrlScanInstalled()
        {
            string x86InstallationLocation = Environment.ExpandEnvironmentVariables("%SystemRoot%\\System32\\inetsrv\\urlscan\\urlscan.dll");
            string x64InstallationLocation = Environment.ExpandEnvironmentVariables("%SystemRoot%\\SysWOW64\\inetsrv\\urlscan\\urlscan.dll");
            // A DLL in either the System32 or the SysWOW64 inetsrv location counts as installed.
            return File.Exists(x86InstallationLocation) || File.Exists(x64InstallationLocation);
        }
    }

}
