using System;
using System.Diagnostics;
using System.ServiceProcess;
using Microsoft.Win32;
using ValteMex.Logging;

namespace ValteMex.MessageBus.RabbitMQ.RabbitManagement
{
    internal class RabbitServiceControl
    {
        /// <summary>
        /// Creates a new instance of <see cref="RabbitServiceControl"/>.
        /// </summary>
        /// <param name="commandFactory">Command factory</param>
        /// <param name="serviceHelper">Windows services helper</param>
        /// <param name="rabbitMqStartUpTimeout">
        /// Expected amount of time for RabbitMQ to start.
        /// </param>
        /// <param name="rabbitAppStartedDelay">
        /// Timeout to wait between detecting RabbitMQ service properly booted and sending new
        /// commands.
        /// </param>
        /// <param name="statusCheckInterval">
        /// Timeout to wait between invoking RabbitMQ status command. The tool sometimes thinks
        /// RabbitMQ has started even if it's not quite ready to serve requests yet. This setting
        /// allows configuring check frequency.
        /// </param>
        public RabbitServiceControl(
            RabbitCommandFactory commandFactory, IServiceHelper serviceHelper,
            TimeSpan rabbitMqStartUpTimeout, TimeSpan rabbitAppStartedDelay, TimeSpan statusCheckInterval)
        {
            _commandFactory = commandFactory ?? throw new ArgumentNullException(nameof(commandFactory));
            _serviceHelper = serviceHelper ?? throw new ArgumentNullException(nameof(serviceHelper));

            _serviceStartUpTimeout = rabbitMqStartUpTimeout;
            _rabbitAppStartedDelay = rabbitAppStartedDelay;
            _statusCheckInterval = statusCheckInterval;
        }

        private readonly RabbitCommandFactory _commandFactory;
        private readonly IServiceHelper _serviceHelper;
        private readonly TimeSpan _serviceStartUpTimeout;
        private readonly TimeSpan _rabbitAppStartedDelay;
        private readonly TimeSpan _statusCheckInterval;

        private static readonly Log Log = new Log();

        /// <summary>
        /// Windows service name, identifying the service targeted by this object.
        /// </summary>
        public string ServiceName => _serviceHelper.ServiceName;

        /// <summary>
        /// Starts or stops the service. Use <see cref="RabbitServiceControlExtensions"/> to get
        /// some convenient overrides.
        /// </summary>
        /// <param name="action">Action to trigger.</param>
        /// <param name="useForceBootIfNeeded">
        /// <para>
        /// Attempts to run rabbitmqctl force_boot operation if failed to start service.
        /// </para>
        /// <para>
        /// This is a known workaround for a RabbitMQ issue that manifests primarily when
        /// installing both additional nodes and a load balancer/mirrored queues at the same time.
        /// Falling back to force_boot can help recover scenarios where node start is delayed by
        /// some messaging-related issue (e.g. "connection closed abruptly during opening
        /// handshake", "Closing due to error during opening handshake CONNECTION_FORCED -
        /// broker forced connection closure with reason 'shutdown'"). 
        /// </para>
        /// </param>
        public bool ServiceControl(RabbitManager.ServiceAction action, bool useForceBootIfNeeded)
        {
            try
            {
                Log.DebugFormat("Trying to {0} service {1}", action, ServiceName);
                // An unsuccessful result is logged and returned as false; only an exception from
                // inside reaches the catch below.
                var result = _commandFactory.CreateServiceControlCommand(action).Execute();

                if (!result.IsSuccessful)
                {
                    Log.ErrorFormat("Failed to {0} service {1}: {2}", action, ServiceName, result.StandardError);
                    return false;
                }
                
                switch (action)
                {
                    // A start is reported successful only once the status check passes, not as
                    // soon as the service script returns.
                    case RabbitManager.ServiceAction.Start: return WaitForReady(useForceBootIfNeeded);
                    case RabbitManager.ServiceAction.Install:
                        // After a successful install the service name is also recorded in the
                        // registry; if that write throws, the install is reported as failed.
                        RegisterOrionService();
                        return true;
                    default:
                        return true;
                }
                
            }
            catch (Exception e)
            {
                Log.Error($"Failed to {action} service {ServiceName}", e);
                return false;
            }
        }

        private bool WaitForReady(bool useForceBootIfNeeded)
        {
            // The way this "waiting" algorithm works is quite interesting.
            //
            // First, the service command for "start" is successfully sent. Some additional sanity
            // checks are performed. If one of those succeeds, we wait some time and start accepting
            // commands.
            //
            // During a cold start after the service has actually started, it may take some more
            // time for commands to complete. Therefore, this great hack here just waits for the
            // status command to work.
            
            var stopwatch = Stopwatch.StartNew();
            do
            {
                // A new status command is created on every pass. Each pass may take as long as the
                // status script runs, so the total wait can go beyond the timeout.
                var status = _commandFactory.CreateStatusCommand().Execute();
 
                // The text has to pass through the formatter or some literal characters are lost on
                // the way. Corrupting some parts during the wait might prevent the actual desired
                // commands from working. For example, [1] contains a literal %n in the middle of a
                // regex string that gets corrupted unless formatted.
                //
                // [1] https://github.com/rabbitmq/rabbitmq-server/blob/v3.8.34/deps/rabbit/src/rabbit_control_main.erl#L766
                if (status.IsSuccessful && status.StandardOutput.Contains("{rabbit,"))
                {
                    System.Threading.Thread.Sleep(_rabbitAppStartedDelay);
                    return true;
                }

                // A service that has already stopped ends the wait early, then falls through to
                // the force_boot fallback when it is enabled.
                if (_serviceHelper.GetServiceStatus() == ServiceControllerStatus.Stopped)
                {
                    Log.ErrorFormat("Service {0} stopped instead of starting", _serviceHelper.ServiceName);
                    break;
                }
                
                Log.DebugFormat("Sleeping for {0} seconds because {1} is not ready yet.", _statusCheckInterval.TotalSeconds, _serviceHelper.ServiceName);
                System.Threading.Thread.Sleep(_statusCheckInterval);
            } while (stopwatch.Elapsed < _serviceStartUpTimeout);

            if (useForceBootIfNeeded == false)
            {
                Log.ErrorFormat("RabbitMQ was not ready after the expected time.");
                return false;
            }
            
            Log.Info("RabbitMQ wasn't ready after the expected time. Trying force_boot.");
            // The restart passes false, so force_boot is tried at most once and this path cannot
            // recurse again.
            return ServiceControl(RabbitManager.ServiceAction.Stop, false)
                   && _commandFactory.CreateForceBootCommand().Execute().IsSuccessful
                   && ServiceControl(RabbitManager.ServiceAction.Start, false);
        }

        private void RegisterOrionService()
        {
            using (var serviceNameRegistryKey = Registry.LocalMachine.OpenSubKey(
                @"SOFTWARE\ValteMex.net\ConfigurationWizard\" + "ServicesName", true))
            {
                // Without the registry key, nothing is recorded and the install still counts as
                // successful.
                if (serviceNameRegistryKey == null) return;

                // The service name is stored as a value name with an empty string value.
                serviceNameRegistryKey.SetValue(_serviceHelper.ServiceName, string.Empty, RegistryValueKind.String);
            }
        }
    }

    internal static class RabbitServiceControlExtensions
    {
        /// <summary>
        /// Attempts to start a RabbitMQ service by name, throwing an exception if it fails.
        /// </summary>
        /// <param name="serviceControl">Object instance.</param>
        /// <param name="useForceBootIfNeeded">
        /// <para>
        /// Attempts to run rabbitmqctl force_boot operation if failed to start service.
        /// </para>
        /// <para>
        /// This is a known workaround for a RabbitMQ issue that manifests primarily when
        /// installing both additional nodes and a load balancer/mirrored queues at the same time.
        /// Falling back to force_boot can help recover scenarios where node start is delayed by
        /// some messaging-related issue (e.g. "connection closed abruptly during opening
        /// handshake", "Closing due to error during opening handshake CONNECTION_FORCED -
        /// broker forced connection closure with reason 'shutdown'"). 
        /// </para>
        /// </param>
        /// <returns>
        /// True on success, false on failure.
        /// </returns>
        public static bool TryStart(this RabbitServiceControl serviceControl,
            bool useForceBootIfNeeded = true)
        {
            if (serviceControl == null) throw new ArgumentNullException(nameof(serviceControl));

            return serviceControl.ServiceControl(RabbitManager.ServiceAction.Start, useForceBootIfNeeded);
        }

        /// <summary>
        /// Attempts to stop the service by name, returning a result.
        /// </summary>
        /// <param name="serviceControl">Object instance.</param>
        /// <returns>True on success, false on failure.</returns>
        public static bool TryStop(this RabbitServiceControl serviceControl)
        {
            if (serviceControl == null) throw new ArgumentNullException(nameof(serviceControl));

            return serviceControl.ServiceControl(RabbitManager.ServiceAction.Stop, false);
        }

        /// <summary>
        /// Attempts to stop the service by name, throwing an exception on error.
        /// </summary>
        /// <param name="serviceControl">Object instance.</param>
        /// <exception cref="RabbitManagementException">
        /// The attempt to stop the service failed.
        /// </exception>
        public static void StopOrThrow(this RabbitServiceControl serviceControl)
        {
            if (serviceControl == null) throw new ArgumentNullException(nameof(serviceControl));

            if (!serviceControl.TryStop())

                throw new RabbitManagementException(
                    "Failed to stop service " + serviceControl.ServiceName);
        }

        /// <summary>
        /// Attempts to register the local service, throwing an exception on error.
        /// </summary>
        /// <param name="serviceControl">Object instance.</param>
        /// <exception cref="RabbitManagementException">
        /// The attempt to install the service failed.
        /// </exception>
        public static void InstallOrThrow(this RabbitServiceControl serviceControl)
        {
            if (serviceControl == null) throw new ArgumentNullException(nameof(serviceControl));

            if (!serviceControl.ServiceControl(RabbitManager.ServiceAction.Install, false))

                throw new RabbitManagementException(
                    "Failed to install service " + serviceControl.ServiceName);
        }
    }
}
