namespace ValteMex.Orion.ActiveDiagnostics.Core.AntiVirus
{
    using System;
    using System.Collections.Generic;
    using System.Management;

    using Logging;

    using ValteMex.Orion.ActiveDiagnostics.Common;
    using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
    using ValteMex.Orion.ActiveDiagnostics.Core.Helpers;
    using ValteMex.Orion.ActiveDiagnostics.Strings;

    /// <summary>
    /// Runs only before an upgrade or before manage. It reuses the antivirus search classes with a
    /// one-entry filter.
    /// </summary>
    [DiagnosticSuite(typeof(Resources), "CarbonBlackSuiteTestName", ExecutionOptions = SuiteExecutionScenarioOptions.PreUpgrade | SuiteExecutionScenarioOptions.PreManage)]
    public class CarbonBlackDiagnosticSuite : DiagnosticSuite
    {
        #region Static Fields

        private static readonly Log Log = new Log();
        #endregion

        /// <summary>
        /// The timeout is 1200000 ms, ten times the estimated duration.
        /// </summary>
        [Diagnostic(typeof(Resources), "CarbonBlackTestName", EstimatedDuration = 120000, Timeout = 1200000, PreflightRole = PreflightSuiteRole.DisableAppServer, KnowledgeBaseId = "MT4960", DependsOn = "WMIDiagnosticSuite.CheckWMIResponding")]
        public IDiagnosticResult IsCarbonBlackInstalledResult(ISuiteExecutionContext context)
        {
            var searchInfoList = new List<BaseSearchInfo> { WMISearchInfo.GetForSecurityCenter(), WMISearchInfo.GetForSecurityCenter2(), new RegistrySearchInfo() };
            List<string> avFilterList = ConstructAntiVirusFilterList();
            foreach (var searchInfo in searchInfoList)
            {
                searchInfo.SetFilterStringList(avFilterList);
            }

            ProgramInfo installedProduct = null;
            var runtimeError = false;
            var lastFailed = "Unknown Error";
            foreach (var searchInfo in searchInfoList)
            {
                try
                {
                    try
                    {
                        var installedAntiVirusProducts = searchInfo.RunSearch();
                        if (installedAntiVirusProducts != null && installedAntiVirusProducts.Count > 0)
                        {
                            // Only the first match is kept and checked for a running service.
                            installedProduct = installedAntiVirusProducts[0];
                        }
                    }
                    catch (ManagementException mex)
                    {
                        // not a failure - continue to next query
                        Log.InfoFormat("Carbon Black was not found using current search parameters. Trying next search parameters. {0}", mex.Message);
                        continue;
                    }

                    // If anti-virus not found, continue to next query to see if found anywhere.
                    if (installedProduct == null)
                    {
                        continue;
                    }

                    // Service start state is needed only on the lastly running antivirus software.
                    try
                    {
                        // If this throws, IsRunning stays false and the test reports Success.
                        BaseSearchInfo.ProcessServiceQueryInstances(new List<ProgramInfo> { installedProduct });
                    }
                    catch (Exception ex)
                    {
                        runtimeError = true;
                        Log.Error("Carbon Black query service '" + string.Format("\\root\\CIMV2 select * from Win32_Service", @"\root\CIMV2 select * from Win32_Service") + "' failed." + ex);
                    }

                    // We found an instance of Carbon Black and know that it is running, provide details to user and finish test
                    if (installedProduct.IsRunning)
                    {
                        DiagnosticResult result = Warning(Resources.CarbonBlackCheckFailureMessage);
                        result.KnowledgeBaseId = "MT4960";
                        // A fresh install gets a different resolution text from other scenarios.
                        result.Resolution = context.Scenario == SuiteExecutionScenario.Fresh
                                          ? Resources.CarbonBlackFreshResolutionMessage
                                          : Resources.CarbonBlackResolutionMessage;
                        return result;
                    }

                    // We did not find anything wrong with the version of Carbon Black, and it is not running, return an success
                    return Success(Resources.CarbonBlackCheckWarningMessage);
                }
                catch (Exception ex)
                {
                    // Query fails, initiating log in debug of the query parameters and moving the next class in our list
                    runtimeError = true;
                    var message = string.Format("Carbon Black was not found using current search parameters. Trying next search parameters. {0}", ex);
                    Log.Error(message);
                    lastFailed = searchInfo.OwnType;
                    continue;
                }
            }

            // Something went wrong...
            if (runtimeError)
            {
                // The format placeholders get a newline, the name of the source that failed, and
                // another newline.
                return Failure(Resources.CarbonBlackInnerExceptionFailureMessage, "\n", lastFailed, "\n");
            }

            // We do not find Carbon Black, and we did not find anything wrong.
            return Success(Resources.CarbonBlackCheckSuccessMessage);
        }

        /// <summary>
        /// Filters on the "Bit9" prefix only, because the product's full name is not the same
        /// across versions.
        /// </summary>
        private static List<string> ConstructAntiVirusFilterList()
        {
            // Carbon Black name in uninstall key varies between different versions of Carbon Black.
            // To prevent false negative detection, using shorter registry query.
            var filterList = new List<string>()
                {
                    "Bit9",
                };

            return filterList;
        }
    }
}
