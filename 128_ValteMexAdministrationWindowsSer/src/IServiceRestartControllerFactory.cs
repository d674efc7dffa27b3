/*
 * Creates IServiceRestartController instances on demand and takes no arguments.
 */
namespace ValteMex.Administration.WindowsServices
{
    public interface IServiceRestartControllerFactory
    {
        IServiceRestartController Create();
    }
}
