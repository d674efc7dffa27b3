/*
 * Declares four parameterless boolean queries about the main poller's update, installation and
 * connection-check state.
 */
namespace ValteMex.Administration.Installer.Utils
{
    public interface IMainPollerSessionStateProvider
    {
        bool IsMainPollerUpdatable();

        bool IsMainInCuAndInstalling();

        bool IsMainInCuAndFinished();

        bool IsConnectionCheckRunningOrPendingOnMain();
    }
}
