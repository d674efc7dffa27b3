/*
 * Wraps a ServiceController for one named service and adds a settable RestartState that starts as
 * Ready. Start, Stop and WaitForStatus pass straight through to the controller.
 */
using System;
using System.ServiceProcess;

namespace ValteMex.Orion.Core.Common.CentralizedSettings
{
    public class WindowsServiceController : IWindowsServiceController
    {
        private ServiceController serviceController;
        public ServiceControllerStatus Status
        {
            get
            {
                // ServiceController caches its status, so without Refresh every read would repeat
                // the first value it fetched.
                serviceController.Refresh();
                return serviceController.Status;
            }
        }
        public string ServiceName => serviceController.ServiceName;
        public string DisplayName => serviceController.DisplayName;
        /// <summary>
        /// Kept only for callers to track; nothing in this class changes it after construction.
        /// </summary>
        public WindowsServiceRestartState RestartState { get; set; }

        public WindowsServiceController(string serviceName)
        {
            serviceController = new ServiceController(serviceName);
            RestartState = WindowsServiceRestartState.Ready;
        }

        public void Start()
        {
            serviceController.Start();
        }

        public void Stop()
        {
            serviceController.Stop();
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            serviceController.WaitForStatus(desiredStatus, timeout);
        }
    }
}
