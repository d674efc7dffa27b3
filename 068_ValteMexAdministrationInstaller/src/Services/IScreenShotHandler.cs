/*
 * Declares one parameterless operation that returns a screenshot as a byte array.
 */
namespace ValteMex.Administration.Installer.Services
{
    public interface IScreenShotHandler
    {
        byte[] ScreenShotToBytes();
    }
}
