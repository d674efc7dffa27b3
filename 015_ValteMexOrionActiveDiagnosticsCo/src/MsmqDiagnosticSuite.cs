/*
 * Runs two checks on Microsoft Message Queuing: whether the MSMQ Windows service exists and is
 * running, and whether the current account can read a private collector queue. The access check
 * declares a dependency on the service check, so it runs after the service is known to be present.
 * Failures carry knowledge-base references, and the service check also gives resolution text.
 */
using System;
using System.Linq;
using System.Messaging;
using System.ServiceProcess;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Strings;

namespace ValteMex.Orion.ActiveDiagnostics.Core
{
    [DiagnosticSuite(typeof(Resources), nameof(Resources.MsmqDiagnosticSuiteName))]
    public class MsmqDiagnosticSuite : DiagnosticSuite
    {
        [Diagnostic(typeof(Resources), nameof(Resources.MsmqInstalledDiagnosticTestName), ExecutionOptions = SuiteExecutionScenarioOptions.DemoMode | SuiteExecutionScenarioOptions.Migration, 
            PreflightRole = PreflightSuiteRole.RemoteCollector, Priority = 1, KnowledgeBaseId = "2490")]
        public IDiagnosticResult MsmqIsInstalled()
        {
            // Finds the service by the name MSMQ, ignoring case. No match means the feature is not
            // installed.
            ServiceController msmqService =
                ServiceController.GetServices()
                    .FirstOrDefault(s => String.Compare(s.ServiceName, "MSMQ", StringComparison.OrdinalIgnoreCase) == 0);

            if (msmqService == null)
            {
                var notInstalled = Failure(Resources.MsmqNotInstalledFailureMessage);
                // The not-installed case uses article number 2490, while the not-running case
                // below uses the MT16300 id.
                notInstalled.KnowledgeBaseArticleNumber = 2490;
                notInstalled.Resolution = Resources.MsmqNotInstalledFailureResolution;
                return notInstalled;
            }

            // Any state other than Running, such as StartPending or Paused, counts as a failure.
            if (msmqService.Status != ServiceControllerStatus.Running)
            {
                var notRunning = Failure(Resources.MsmqNotRunningFailureMessage);
                notRunning.KnowledgeBaseId = "MT16300";
                notRunning.Resolution = Resources.MsmqNotRunningFailureResolution;
                return notRunning;
            }

            return Success(Resources.MsmqInstalledSuccessMessage);
        }
        
        [Diagnostic(typeof(Resources), nameof(Resources.MsqmAccessRightsDiagnosticTestName), ExecutionOptions = SuiteExecutionScenarioOptions.SuiteForApiMigration | SuiteExecutionScenarioOptions.BusinessLayer, 
            EngineOptions = SuiteExecutionEngineOptions.RequiresAllEngines | SuiteExecutionEngineOptions.RequiresPolling, KnowledgeBaseId = "6557", DependsOn = "MsmqDiagnosticSuite.MsmqIsInstalled")]
        public IDiagnosticResult MsmqAccessRightsGranted()
        {
            try
            {
                var messageQuePath = @".\private$\valtemex/collector/processingqueue/core.node.details.snmp";
                // Constructing the MessageQueue does not open it. The Peek with a zero timeout is
                // what forces the access check.
                MessageQueue messageQueue = new MessageQueue(messageQuePath);
                Console.WriteLine(messageQueue.Peek(new TimeSpan(0)));
            }
            catch (MessageQueueException ex)
            {
                // Access denied is reported as a rights failure. An IOTimeout means the queue was
                // read but is empty, which falls through to success, as does receiving a message.
                if (ex.MessageQueueErrorCode == MessageQueueErrorCode.AccessDenied)
                {
                    var accessDenied = Failure(Resources.MsmqAccessRightsFailureMessage);
                    accessDenied.KnowledgeBaseArticleNumber = 6557;
                    return accessDenied;
                }
                // Any other queue error, such as a missing queue, fails with the exception message
                // embedded.
                if (ex.MessageQueueErrorCode != MessageQueueErrorCode.IOTimeout)
                {
                    var failure = Failure(String.Format(Resources.MsmqGenericFailureMessage, ex.Message));
                    failure.KnowledgeBaseArticleNumber = 6557;
                    return failure;
                }
            }

            return Success(Resources.MsmqAccessRightsSuccessMessage);
        }
    }
}
