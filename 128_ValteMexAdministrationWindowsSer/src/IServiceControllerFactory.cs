/*
 * Creates an IServiceController for a given service name.
 */
using ValteMex.Administration.Contract.ServiceManager;

namespace ValteMex.Administration.WindowsServices
{
    public interface IServiceControllerFactory
    {
        IServiceController Create(string serviceName);

    }
}
