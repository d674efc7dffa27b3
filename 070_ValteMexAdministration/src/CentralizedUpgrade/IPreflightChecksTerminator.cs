/*
 * Cancels preflight checks on a named remote machine.
 */
namespace ValteMex.Administration.CentralizedUpgrade
{
    public interface IPreflightChecksTerminator
    {
        void Cancel(string remoteMachine);
    }
}
