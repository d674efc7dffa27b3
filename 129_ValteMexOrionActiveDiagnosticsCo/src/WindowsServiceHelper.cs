/*
 * Reports whether a named Windows service is running. It returns null when the service cannot be
 * queried, such as when it does not exist, and false for any other state, such as Stopped or
 * Paused.
 */
using System;
using System.ServiceProcess;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    public class WindowsServiceHelper
    {
        public bool? IsWindowsServiceRunning(string serviceName)
        {
            try
            {
                using (var serviceController = new ServiceController(serviceName))
                {
                    return serviceController.Status == ServiceControllerStatus.Running;
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }
    }
}
