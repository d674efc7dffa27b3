/*
 * Reports whether a recognised antivirus product is installed and running on the local machine.
 * InstalledAntiVirusProducts gives one shared list of name prefixes to three searchers: two WMI
 * Security Center namespaces and a registry scan. It asks them in that order, and the first that
 * returns any product decides the result. BaseSearchInfo.ProcessServiceQueryInstances sets
 * IsRunning on those products from Win32_Service, and a running product gives a Warning that lists
 * it through ConstructMessageString. If no searcher finds anything, the result is Failure when
 * some searcher threw and Success otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Strings;

namespace ValteMex.Orion.ActiveDiagnostics.Core.AntiVirus
{
    using System.Management;

    using Logging;

    using ValteMex.Orion.ActiveDiagnostics.Core.Helpers;

    [DiagnosticSuite(typeof(Resources), "AntiVirusProductSuiteTestName")]
    public class AntiVirusProductDiagnosticSuite : DiagnosticSuite
    {
        /// <summary>
        /// Internal so that the WMI and registry searchers write their errors through this same
        /// instance.
        /// </summary>
        internal static readonly Log Log = new Log();

        [Diagnostic(typeof(Resources), "AntiVirusProductTestName",
            EstimatedDuration = 120000,
            Timeout = 120000, KnowledgeBaseId = "2078", DependsOn = "WMIDiagnosticSuite.CheckWMIResponding")]
        public IDiagnosticResult InstalledAntiVirusProducts()
        {
            // Order matters: a product found through SecurityCenter ends the loop before
            // SecurityCenter2 or the registry is asked.
            var searchInfoList = new List<BaseSearchInfo> { WMISearchInfo.GetForSecurityCenter(), WMISearchInfo.GetForSecurityCenter2(), new RegistrySearchInfo() };

            // Set commonly shared list of Anti Virus programs
            var avFilterList = ConstructAntiVirusFilterList();
            foreach (var searchInfo in searchInfoList)
            {
                // Each searcher keeps a reference to this same list instead of a copy, so this
                // must run before any RunSearch call below.
                searchInfo.SetFilterStringList(avFilterList);
            }

            var runtimeError = false;
            var lastFailed = "Unknown Error";

            // Don't expect customers to have multiple AntiVirus, so will loop until we find the first one installed.
            foreach (var searchInfo in searchInfoList)
            {
                try
                {
                    List<ProgramInfo> installedAntiVirusProducts = null;
                    try
                    {
                        // Both shown searchers catch their own exceptions and return null, so a
                        // failing search normally ends up in the null check below rather than in
                        // these catch blocks.
                        installedAntiVirusProducts = searchInfo.RunSearch();
                    }
                    catch (ManagementException mex)
                    {
                        // not a failure - continue to next query
                        Log.InfoFormat("Antivirus '{0}' failed because of invalid namespace. {1}", searchInfo.OwnType, mex.Message);
                        continue;
                    }

                    // Null and empty are treated alike as nothing found, so the next source is
                    // tried.
                    if (installedAntiVirusProducts == null || installedAntiVirusProducts.Count == 0)
                    {
                        continue;
                    }

                    // Service start state is needed only on the lastly running anti-virus software.
                    try
                    {
                        // A failure here is logged and flagged, but the result below is still
                        // decided from whatever IsRunning values were set before the exception.
                        // Because this iteration always returns, the flag no longer affects the
                        // outcome.
                        BaseSearchInfo.ProcessServiceQueryInstances(installedAntiVirusProducts);
                    }
                    catch (Exception ex)
                    {
                        runtimeError = true;
                        Log.Error("Antivirus query service '" + string.Format("\\root\\CIMV2 select * from Win32_Service", @"\root\CIMV2 select * from Win32_Service") + "' failed." + ex);
                    }

                    // One running product is enough for a Warning. Products that are found but not
                    // running give Success, and neither path asks the remaining sources.
                    if (installedAntiVirusProducts.Any(av => av.IsRunning))
                    {
                        DiagnosticResult result = Warning(Resources.AntiVirusProductCheckFailureMessage + ConstructMessageString(installedAntiVirusProducts));
                        result.KnowledgeBaseArticleNumber = 2078;
                        return result;
                    }

                    // we found one, so lets return success
                    return Success(Resources.AntiVirusProductCheckWarningMessage);
                }
                catch (Exception ex)
                {
                    // Only exceptions that escape the steps above reach here; lastFailed keeps the
                    // OwnType of the latest such source for the Failure message.
                    runtimeError = true;
                    var errorMessage = "Antivirus '" + searchInfo.OwnType + "' failed for unknown reason." + ex;
                    Log.Error(errorMessage);
                    lastFailed = searchInfo.OwnType;
                    continue;
                }
            }

            // at least one query failed
            if (runtimeError)
            {
                DiagnosticResult result = Failure("Test execution failed due to inner exceprion: query execution {0}{1}{2} failed. For more details please check the log if needed.", "\n", lastFailed, "\n");
                result.KnowledgeBaseArticleNumber = 2078;
                return result;
            }

            // We did not find one... 
            return Success(Resources.AntiVirusProductCheckSuccessMessage);
        }

        /// <summary>
        /// Builds the detail text appended to the warning; a product that is not running adds only
        /// a blank line. Example: A running and B not running gives ": " and two line breaks, then
        /// A's name line, A's running line and a blank line, then one more blank line for B.
        /// </summary>
        private static string ConstructMessageString(IEnumerable<ProgramInfo> installedAntiVirusProducts)
        {
            var sb = new StringBuilder(": \r\n\r\n");
            foreach (ProgramInfo installedProduct in installedAntiVirusProducts)
            {
                if (installedProduct.IsRunning)
                {
                    sb.Append(string.Format(Resources.AntiVirusProductDetailMessageProductName, installedProduct.DisplayName));
                    sb.Append("\r\n");
                    sb.Append(string.Format(Resources.AntiVirusProductDetailMessageIsRunning, installedProduct.IsRunning));
                    sb.Append("\r\n");
                }
                sb.Append("\r\n");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Display names are matched against these prefixes with String.StartsWith, which is
        /// case-sensitive, so "AVG" matches "AVG Internet Security" but not "avg free". When
        /// several prefixes fit, list order decides which one becomes a product's SearchString.
        /// </summary>
        private static List<string> ConstructAntiVirusFilterList()
        {
            var filterList = new List<string>
                {
                    "Avast",
                    "Avira",
                    "AVG",
                    "Baidu",
                    "Bitdefender",
                    "BullGuard",
                    "ESET",
                    "Kaspersky",
                    "McAfee",
                    "Norton",
                    "Microsoft Forefront",
                    "Microsoft Security Essentials",
                    "ParetoLogic",
                    "Sophos",
                    "Symantec",
                    "SpyBot",
                    "Trend Micro",
                    "Vipre",
                    "WEBROOT",
                    "Windows Defender",
                    "XoftSpy"
                };

            return filterList;
        }
    }
}
