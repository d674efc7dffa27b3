/*
 * Declares one parameterless void operation that collects an identifier if needed.
 */
namespace ValteMex.Administration.Installer.Utils
{
    public interface IOipIdCollector
    {
        void CollectIfNeeded();
    }
}
