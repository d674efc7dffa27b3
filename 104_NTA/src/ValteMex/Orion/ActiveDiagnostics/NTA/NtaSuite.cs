/*
 * Registers the assembly as the NTA diagnostic plugin and defines two diagnostics, each returning
 * a success or failure result built from localized resource strings. One checks that the
 * NetFlowService Windows service is running; the other runs a minimal query against flow storage
 * and treats any exception as failure.
 */
using ValteMex.Logging;
using ValteMex.Netflow.Common.FlowStorage;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using System;
using System.ServiceProcess;

[assembly: ValteMex.Orion.ActiveDiagnostics.Common.DiagnosticPlugin("NTA")]


namespace ValteMex.Orion.ActiveDiagnostics.NTA
{
    using ExecutionContext = ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;

    [DiagnosticSuiteAttribute(typeof(Resources), nameof(Resources.NtaSuite_Name))]
    public class NtaSuite :  ValteMex.Orion.ActiveDiagnostics.Common.DiagnosticSuite
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Runs under both the default and emergency engines, but not in EOC mode.
        /// </summary>
        [DiagnosticAttribute(typeof(Resources),
            nameof(Resources.NtaSuite_RunningNetflowService),
            EngineOptions = ExecutionContext.SuiteExecutionEngineOptions.DefaultEngine |
                            ExecutionContext.SuiteExecutionEngineOptions.EmergencyEngine,
            ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.UseConfigureInformation | 
                               ExecutionContext.SuiteExecutionScenarioOptions.TurnOnAllDiagnsotics,
            IsEocModeApplicable = false)]
        public IDiagnosticResult IsNetflowServiceRunning()
        {
            var serviceController = new ServiceController("NetFlowService");

            // Any status other than Running, such as Stopped or StartPending, counts as failure.
            if (serviceController.Status != ServiceControllerStatus.Running)
            {
                return Failure(Resources.NtaSuite_FailureRunningNetflowService);
            }

            return Success( Resources.NtaSuite_SucessRunningNetflowService);
        }


        /// <summary>
        /// Unlike the service check, this sets a minimum version of 4.4 and no engine options.
        /// </summary>
        [DiagnosticAttribute(typeof(Resources),
            nameof(Resources.NtaSuite_FlowSqlConnectionStatus),
            ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.UseConfigureInformation |
                               ExecutionContext.SuiteExecutionScenarioOptions.TurnOnAllDiagnsotics, MinVersionString = "4.4",
            IsEocModeApplicable = false)]
        public IDiagnosticResult VerifyFlowSqlConnection()
        {
            log.Info("Start verifying Flow SQL connection");
            try
            {
                var controller = FlowStorageController.Default;
                // The query only proves the table is reachable; on an empty table it yields null,
                // which is logged but not checked, so success depends only on no exception being
                // thrown.
                using (var cmd = controller.GetTextCommand("SELECT TOP 1 1 FROM [NetFlowFlows]"))
                {
                    object result = controller.ExecuteScalar(cmd);
                    log.DebugFormat("Retrieved: {0}", result);
                    return Success(Resources.NtaSuite_FlowSqlConnectionStatusSuccesResult);
                }
            }
            catch (Exception e)
            {
                // Every exception type, whether from connecting or querying, maps to the same
                // failure result.
                log.ErrorFormat("Verifing Flow SQL connection failed. Error message: {0}", e.Message);
                return Failure(Resources.NtaSuite_FlowSqlConnectionStatusFailureResult);
            }
        }
    }

}
