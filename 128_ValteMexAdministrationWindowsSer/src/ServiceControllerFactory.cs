/*
 * Creates an IServiceController by wrapping a System.ServiceProcess.ServiceController for the
 * given service name.
 */
namespace ValteMex.Administration.WindowsServices
{
    public class ServiceControllerFactory : IServiceControllerFactory
    {
        public IServiceController Create(string serviceName)
        {
            return new ServiceControllerWrapper(serviceName);
        }
    }
}
