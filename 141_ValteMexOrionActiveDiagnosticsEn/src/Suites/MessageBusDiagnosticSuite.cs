/*
 * Checks the message bus in two ways: whether a Windows service named RabbitMQ exists and is
 * running, and whether a connection can actually be opened and a queue created on it. Each check
 * is an attributed diagnostic method that returns a success or failure result built from resource
 * strings.
 */
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.MessageBus.Contract;
using System;
using System.Linq;
using System.ServiceProcess;
using ValteMex.Orion.Swis.PubSub.MessageBus;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites
{
    [DiagnosticSuite(typeof(Strings.Resources), "MessageBusSuiteName")]
    public class MessageBusDiagnosticSuite: DiagnosticSuite
    {
        [Diagnostic(typeof(Strings.Resources), "RabbitMqIsInstalledAndRunning",
            Priority = 1,
            ExecutionOptions = SuiteExecutionScenarioOptions.ALL,
            EngineOptions = SuiteExecutionEngineOptions.MainEngineOnly)]
        public IDiagnosticResult RabbitMqIsInstalledAndRunning()
        {
            // The service name is matched case-insensitively, so "rabbitmq" also counts; when
            // nothing matches, FirstOrDefault yields null, which the next check reports as not
            // installed.
            var serviceController = ServiceController.GetServices().FirstOrDefault(s => String.Compare(s.ServiceName, "RabbitMQ", StringComparison.OrdinalIgnoreCase) == 0);
            if (serviceController == null)
            {
                return Failure(Strings.Resources.RabbitMqServiceNotInstalledFailureMessage);
            }

            // Any status other than Running, such as Stopped or StartPending, is reported as a
            // failure.
            if (serviceController.Status != ServiceControllerStatus.Running)
            {
                return Failure(Strings.Resources.RabbitMqNotRunningFailureMessage);
            }

            return Success(Strings.Resources.RabbitMqServiceIsInstalledAndRunningSuccessMessage);
        }

        [Diagnostic(typeof(Strings.Resources), "CanConnectToMessageBus",
            Priority = 1,
            ExecutionOptions = SuiteExecutionScenarioOptions.ALL)]
        public IDiagnosticResult CanConnectToMessageBus()
        {
            try
            {
                // Success means every step completed: provider, connection and test queue are
                // created in that order and disposed in reverse as the usings unwind.
                using (var messageBusConnectionProvider = new MessageBusConnectionProvider())
                using (var queueConnection = messageBusConnectionProvider.OpenConnection())
                using (var testQueue = queueConnection.CreateQueue("ActiveDiagnosticsTestQueue", false, TimeSpan.FromSeconds(15.0)))
                {
                    return Success(Strings.Resources.MessageBusConnectionSuccessMessage);
                }
            }
            catch (Exception ex)
            {
                // An exception from any of those steps becomes a failure whose explanation puts
                // the full exception text, stack trace included, after the resource message.
                return new DiagnosticResult
                {
                    CurrentStatus = DiagnosticStatus.Failure,
                    Explanation = string.Format("{0} : {1}", Strings.Resources.MessageBusConnectionFailureMessage, ex),
                    KnowledgeBaseId = "SF6500",
                    Resolution = Strings.Resources.MessageBus_Connection_Resolution,
                };
            }
        }
    }
}
