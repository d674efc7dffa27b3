/*
 * Reports whether a named Windows service is running: true when it is running, false in any other
 * state, and null when ServiceController throws InvalidOperationException, for example for a
 * service that does not exist.
 */
namespace ValteMex.Orion.ActiveDiagnostics.Core
{
    using Common;

    using System;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.ServiceProcess;

    internal class WindowsServiceHelper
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
            catch (InvalidOperationException) { return null; }
        }
    }
}
