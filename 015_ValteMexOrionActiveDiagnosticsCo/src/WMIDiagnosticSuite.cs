/*
 * Two diagnostics check Windows Management Instrumentation. The first looks for the Winmgmt
 * service among all installed services and passes only when it is found and running. The second is
 * declared as depending on the first; it queries Win32_Service in the root\CIMV2 namespace of the
 * local machine and passes only when at least one object comes back. Both failures carry the same
 * resolution text and knowledge-base id, and any exception from the query is logged and turned
 * into a failure instead of propagating.
 */
namespace ValteMex.Orion.ActiveDiagnostics.Core
{
    using Common;
    using ExecutionContext = ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;

    using System.Management;
    using System.ServiceProcess;
    using Strings;
    using System.Linq;
    using ValteMex.Logging;
    using System;

    [DiagnosticSuite(typeof(Resources), "LIBCODE_YK0_31")]
    public class WMIDiagnosticSuite : DiagnosticSuite
    {
        [Diagnostic(typeof(Resources), "LIBCODE_YK0_32",
            Priority = 1,
            EstimatedDuration = 1200000,
            Timeout = 1200000,
            ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.AgentPollNow | ExecutionContext.SuiteExecutionScenarioOptions.Server | ExecutionContext.SuiteExecutionScenarioOptions.ServerApp)]
        public IDiagnosticResult CheckWMIRunning()
        {
            // The service name is compared case-insensitively, and FirstOrDefault yields null when
            // Winmgmt is not installed, which the next check treats as a failure.
            ServiceController wmiService = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName.Equals("Winmgmt", System.StringComparison.InvariantCultureIgnoreCase));

            // Any status other than Running, for example Stopped or StartPending, falls through to
            // the failure result.
            if ((wmiService != null) && (wmiService.Status == ServiceControllerStatus.Running))
            {
                return Success(Resources.LIBCODE_YK0_33);
            }
            DiagnosticResult result = Failure(Resources.LIBCODE_YK0_34);
            result.Resolution = Resources.LIBCODE_PS0_120;
            result.KnowledgeBaseId = "MT101055";
            return result;
        }

        [Diagnostic(typeof(Resources), "LIBCODE_YK0_35",
        Priority = 1,
        EstimatedDuration = 1200000,
        Timeout = 1200000,
        ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.AgentPollNow | ExecutionContext.SuiteExecutionScenarioOptions.Server | ExecutionContext.SuiteExecutionScenarioOptions.ServerApp,
        DependsOn = "WMIDiagnosticSuite.CheckWMIRunning")]
        public IDiagnosticResult CheckWMIResponding()
        {
            try
            {
                // The scope names the machine explicitly, e.g. \\HOST\root\CIMV2 on a machine
                // called HOST.
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(String.Format("\\\\{0}\\root\\CIMV2", System.Environment.MachineName), String.Format("select * from Win32_Service")))
                {
                    using (ManagementObjectCollection moCollection = searcher.Get())
                    {
                        // An empty result set counts as WMI not responding, the same as an
                        // exception.
                        if (moCollection.Count > 0)
                        {
                            return Success(Resources.LIBCODE_YK0_36);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and control falls through to the shared
                // failure below.
                new Log().InfoFormat("WMI failed with exception: {0}", ex.Message);
            }

            // Reached both when the query returns no services and when it throws.
            DiagnosticResult result = Failure(Resources.LIBCODE_YK0_37);
            result.Resolution = Resources.LIBCODE_PS0_120;
            result.KnowledgeBaseId = "MT101055";
            return result;
        }
    }
}
