/*
 * Two diagnostics check WMI on the local machine. CheckWMIRunning looks for the Winmgmt service
 * and requires it to be Running. CheckWMIResponding depends on that check and runs a WQL query for
 * Win32_Service, succeeding when at least one row comes back. Both failures carry the same
 * resolution text and knowledge base id.
 */
namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites
{
    using System;
    using System.Linq;
    using System.Management;
    using System.Security.Principal;
    using System.ServiceProcess;
    using System.Threading;

    using ValteMex.Logging;
    using ValteMex.Orion.ActiveDiagnostics.Common;
    using ValteMex.Orion.ActiveDiagnostics.Strings;

    [DiagnosticSuite(typeof(Resources), "LIBCODE_YK0_31")]
    public class WMIDiagnosticSuite : DiagnosticSuite
    {
        /// <summary>
        /// 20 * 60 * 1000 is 1,200,000 ms, so both the estimate and the timeout are twenty minutes.
        /// </summary>
        [Diagnostic(
            typeof(Resources), 
            "LIBCODE_YK0_32",
            Priority = Common.Test.DiagnosticTestPriorities.Fastest,
            EstimatedDuration = 20 * 60 * 1000,
            Timeout = 20 * 60 * 1000,
            ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.ActiveDiagnostics | ExecutionContext.SuiteExecutionScenarioOptions.AgentDeployment)]
        public IDiagnosticResult CheckWMIRunning()
        {
            // The name is matched ignoring case. A missing service gives null and fails the same
            // way as a stopped one.
            var wmiService = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName.Equals("Winmgmt", StringComparison.InvariantCultureIgnoreCase));
            if (wmiService != null && wmiService.Status == ServiceControllerStatus.Running)
            {
                return this.Success(Resources.LIBCODE_YK0_33);
            }

            var evalResult = this.Failure(Resources.LIBCODE_YK0_34);
            evalResult.Resolution = Resources.LIBCODE_PS0_120;
            evalResult.KnowledgeBaseId = "MT101055";

            return evalResult;
        }

        [Diagnostic(
            typeof(Resources),
            "LIBCODE_YK0_35",
            Priority = Common.Test.DiagnosticTestPriorities.Fastest,
            EstimatedDuration = 20 * 60 * 1000,
            Timeout = 20 * 60 * 1000,
            ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.ActiveDiagnostics | ExecutionContext.SuiteExecutionScenarioOptions.AgentDeployment,
            DependsOn = "WMIDiagnosticSuite.CheckWMIRunning")]
        public IDiagnosticResult CheckWMIResponding()
        {
            try
            {
                // The scope path is built from the local machine name, for example
                // \\HOST\root\CIMV2.
                using (ManagementObjectSearcher wmiService = new ManagementObjectSearcher(@"\\" + Environment.MachineName + @"\root\CIMV2", "select * from Win32_Service"))
                using (ManagementObjectCollection services = wmiService.Get())
                {
                    // An empty result counts as not responding and falls through to the failure
                    // below.
                    if (services.Count > 0)
                    {
                        return this.Success(Resources.LIBCODE_YK0_36);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so any query error also ends in the
                // failure result.
                new Log().InfoFormat("WMI failed with exception: {0}", ex.Message);    // do not localize
            }
            
            var evalResult = this.Failure(Resources.LIBCODE_YK0_37);
            evalResult.Resolution = Resources.LIBCODE_PS0_120;
            evalResult.KnowledgeBaseId = "MT101055";

            return evalResult;
        }
    }
}
