/*
 * Reporter contract that also accepts configuration progress status updates.
 */
using ValteMex.Administration.Contract;

namespace ValteMex.Administration.Common.Installer
{
    public interface IConfigurationProgressReporter : IReporter
    {
        void SendProgress(ProgressStatus status);
    }
}
