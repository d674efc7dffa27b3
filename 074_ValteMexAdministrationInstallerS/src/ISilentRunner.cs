/*
 * Runs the silent operation and returns an integer status to the caller.
 */
namespace ValteMex.Administration.Installer.Silent
{
    public interface ISilentRunner
    {
        int Run();
    }
}
