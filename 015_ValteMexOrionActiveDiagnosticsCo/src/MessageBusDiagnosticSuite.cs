/*
 * Checks the RabbitMQ message bus in two steps: whether a local Windows service named RabbitMQ
 * exists and is running, and whether a bus connection can be opened and a queue created on it.
 * Each check returns a Success or Failure result carrying a resource message. The connection check
 * turns any exception into a Failure that carries the full exception text.
 */
using System;
using System.Linq;
using System.ServiceProcess;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Orion.Swis.PubSub.MessageBus;

namespace ValteMex.Orion.ActiveDiagnostics.Core
{
    [DiagnosticSuite(typeof(Resources), "MessageBusSuiteName")]
    public class MessageBusDiagnosticSuite : DiagnosticSuite
    {
        private const int ConnectionTestTimeoutSeconds = 15;

        [Diagnostic(typeof(Resources), "RabbitMqIsInstalledAndRunning", Priority = 1, ExecutionOptions = SuiteExecutionScenarioOptions.ALL, EngineOptions = SuiteExecutionEngineOptions.OrionServer)]
        public IDiagnosticResult RabbitMqIsInstalledAndRunning()
        {
            // Service names are matched case-insensitively; FirstOrDefault yields null when no
            // service has that name, which the next check reports as not installed.
            var rabbitSevice = ServiceController.GetServices().FirstOrDefault(s => String.Compare(s.ServiceName, "RabbitMQ", StringComparison.OrdinalIgnoreCase) == 0);
            if (rabbitSevice == null)
            {
                return Failure(Resources.RabbitMqServiceNotInstalledFailureMessage);
            }

            // Any state other than Running, such as StartPending, Stopped or Paused, counts as a
            // failure.
            if (rabbitSevice.Status != ServiceControllerStatus.Running)
            {
                return Failure(Resources.RabbitMqNotRunningFailureMessage);
            }

            return Success(Resources.RabbitMqServiceIsInstalledAndRunningSuccessMessage);
        }

        [Diagnostic(typeof(Resources), "CanConnectToMessageBus", Priority = 1, ExecutionOptions = SuiteExecutionScenarioOptions.ALL)]
        public IDiagnosticResult CanConnectToMessageBus()
        {
            try
            {
                using (var messageBusConnectionProvider = new MessageBusConnectionProvider())
                {
                    using (var connection = messageBusConnectionProvider.OpenConnection())
                    {
                        // Creating a queue with a 15-second timeout shows the connection is
                        // usable, not merely opened; the queue handle, connection and provider are
                        // all disposed before the Success result leaves the method.
                        using (connection.CreateQueue("ActiveDiagnosticsTestQueue", false, TimeSpan.FromSeconds(ConnectionTestTimeoutSeconds)))
                        {
                            return Success(Resources.MessageBusConnectionSuccessMessage);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is formatted with its ToString, so the message includes the
                // exception type and stack trace as well as its text.
                return Failure($"{Resources.MessageBusConnectionFailureMessage} : {ex}");
            }
        }
    }
}
