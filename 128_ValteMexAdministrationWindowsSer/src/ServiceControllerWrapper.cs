/*
 * Adapts System.ServiceProcess.ServiceController to IServiceController by forwarding each member
 * to a single controller created from the service name.
 */
using System;
using System.ServiceProcess;

namespace ValteMex.Administration.WindowsServices
{
    public class ServiceControllerWrapper : IServiceController
    {
        private readonly ServiceController serviceController;

        public ServiceControllerWrapper(string serviceName)
        {
            // The wrapper owns this controller for its whole lifetime and releases it in Dispose.
            this.serviceController = new ServiceController(serviceName);
        }

        public bool CanStop => this.serviceController.CanStop;
        public string ServiceName => this.serviceController.ServiceName;
        public ServiceControllerStatus Status => this.serviceController.Status;
        public void Start() => this.serviceController.Start();
        public void Stop() => this.serviceController.Stop();
        /// <summary>
        /// A timeout that elapses before the status is reached throws from the underlying
        /// controller rather than returning.
        /// </summary>
        public void WaitForStatus(ServiceControllerStatus waitForStatus, TimeSpan timeout) => this.serviceController.WaitForStatus(waitForStatus, timeout);
        public void Dispose() => this.serviceController.Dispose();
    }
}
