/*
 * Single method that returns the name of the local machine.
 */
namespace ValteMex.Netflow.Common
{
    public interface IHostNameProvider
    {
        string GetLocalMachineName();
    }
}
