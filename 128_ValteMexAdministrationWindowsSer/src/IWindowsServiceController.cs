/*
 * Performs blocking start, stop-or-kill, disable and enable operations on services. Each operation
 * is bounded by a timeout and reports a ServiceOperationResult. Start and stop accept either a
 * service name or an existing IServiceController.
 */
using System;
using ValteMex.Administration.Contract.ServiceManager;

namespace ValteMex.Administration.WindowsServices
{
    public interface IWindowsServiceController
    {
        ServiceOperationResult StopOrKill(string serviceName, TimeSpan timeout);
        ServiceOperationResult StopOrKill(IServiceController serviceController, TimeSpan timeout);
        ServiceOperationResult Start(string serviceName, TimeSpan timeout);
        ServiceOperationResult Start(IServiceController serviceController, TimeSpan timeout);
        ServiceOperationResult Disable(IServiceController serviceController, TimeSpan timeout);
        ServiceOperationResult Enable(IServiceController serviceController, TimeSpan timeout);
    }
}
