/*
 * Abstraction over installing an MSI from a path; UpdateExecutor installs through it.
 */
namespace ValteMex.Administration.Updater
{
    public interface ISwaMsiInstaller
    {
        void Install(string swaMsiPath);
    }
}
