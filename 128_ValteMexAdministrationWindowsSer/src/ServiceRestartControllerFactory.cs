/*
 * Creates a new ServiceRestartController, which opens its own Service Control Manager handle.
 */
namespace ValteMex.Administration.WindowsServices
{
    public class ServiceRestartControllerFactory : IServiceRestartControllerFactory
    {
        public IServiceRestartController Create()
        {
            return new ServiceRestartController();
        }
    }
}
