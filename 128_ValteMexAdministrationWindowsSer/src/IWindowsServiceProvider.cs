/*
 * Lists the product's Windows services and dependency services. It also finds the processes and
 * the executable that belong to a service, and hands out an asynchronous controller for a service
 * by name.
 */
using System.Collections.Generic;
using ValteMex.Administration.Contract.ServiceManager;
using ValteMex.Administration.WindowsServices.Models;

namespace ValteMex.Administration.WindowsServices
{
    public interface IWindowsServiceProvider
    {
        IEnumerable<string> EnumerateWindowsServicesNames();
        IEnumerable<OrionService> EnumerateWindowsServices();
        IEnumerable<OrionService> EnumerateDependencies();
        IEnumerable<int> GetAllProcessIdWhichBelongsToService(string serviceName);
        IOrionServiceController GetServiceController(string serviceName);
        string GetServiceExecutable(string serviceName);
    }
}
