/*
 * Contract for actions that register themselves with an installation state supervisor.
 */
namespace ValteMex.Administration.Common
{
    public interface IStateChangeAction
    {
        void Register(IInstallationStateSupervisor supervisor);
    }
}
